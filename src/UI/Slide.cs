/*
 * A page of a list: Initialize removes the page's old content, waits until the end of the frame,
 * then creates one button from buttonPrefab for each item that falls on this page.
 */
using System.Collections;
using UnityEngine;

namespace TeltaNix.UI
{
    public class Slide : MonoBehaviour
    {
        public ListButton buttonPrefab;
        public virtual IEnumerator Initialize(Manager.Category category, int index)
        {
            var transforms = GetComponentsInChildren<Transform>();

            // GetComponentsInChildren returns every descendant Transform and this object's own
            // one, which the test skips.
            foreach (var _transform in transforms)
            {
                if (_transform.gameObject != gameObject)
                {
                    Destroy(_transform.gameObject);
                }
            }

            // Destroy is deferred, so waiting lets the old children go before new buttons are
            // added.
            yield return new WaitForEndOfFrame();

            if (category == null)
            {
                yield break;
            }

            // Page index covers items itemPerPage * index up to the next page. For example, 4 per
            // page and index 2 gives items 8 to 11; with 10 items the loop stops at 10.
            for (int i = category.itemPerPage * index; i < category.itemPerPage * (1 + index); i++)
            {
                if (i >= category.itemCount)
                {
                    break;
                }

                var collectionButton = Instantiate(buttonPrefab, transform);

                // Resets scale after parenting so the button keeps its prefab size under this
                // object.
                collectionButton.transform.localScale = Vector3.one;

                collectionButton.Initialize(category, i);
            }
        }
    }
}
