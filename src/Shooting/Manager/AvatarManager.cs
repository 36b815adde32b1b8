/*
 * Shows the selected character as a preview model under this object and lets the player drag to
 * rotate it. Update polls CharacterLibrary every frame and rebuilds the child pose when the
 * selection changes. AvatarRotator calls BeginDrag and then DragRotation. Character pairs a
 * ShootingItem with the prefab to spawn.
 */
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.GameSave;
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Shooting.Manager
{
    public class AvatarManager : Singleton<AvatarManager>
    {
        [SerializeField]
        protected float xRotationFactor = 0.5f;

        private Character currentCharacter;

        private float startingYRotation;

        private void Update()
        {
            // currentCharacter starts as null, so the first frame in which the library exists
            // spawns a preview.
            if (CharacterLibrary.IsInstanceExists
                && !CharacterLibrary.instance.currentCharacter.Equals(currentCharacter))
            {
                PoseManager existPose = GetComponentInChildren<PoseManager>();
                if (existPose != null)
                {
                    Destroy(existPose.gameObject);
                }

                currentCharacter = CharacterLibrary.instance.currentCharacter;

                PoseManager pose = Instantiate(currentCharacter.playerPrefab);
                if (pose != null)
                {
                    // The local transform is reset so the preview sits exactly at the manager's
                    // origin; its health bar is then hidden because this is only a display model.
                    pose.transform.SetParent(transform);
                    pose.transform.localPosition = Vector3.zero;
                    pose.transform.localRotation = Quaternion.identity;
                    pose.transform.localScale = Vector3.one;
                    pose.SetReady();

                    PlayerHealth health = pose.GetComponent<PlayerHealth>();
                    if (health != null)
                    {
                        health.DisableHealthBar();
                    }
                }
            }
        }

        public void BeginDrag()
        {
            startingYRotation = transform.rotation.eulerAngles.y;
        }

        public void DragRotation(float startMouseX, float currentMouseX)
        {
            // The rotation is measured from where the drag began, not frame by frame. With a
            // factor of 0.5, moving from x=300 to x=200 adds 50 degrees.
            float yRotation = startingYRotation + xRotationFactor * (startMouseX - currentMouseX);
            SetYRotation(yRotation);
        }

        private void SetYRotation(float y)
        {
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, y, transform.rotation.eulerAngles.z));
        }
    }

    [System.Serializable]
    public class Character : ShootingItem
    {
        public PoseManager playerPrefab;
    }
}
