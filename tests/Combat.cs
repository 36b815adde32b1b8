using System.Linq;
using TeltaNix.Effect;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Bullets, shells and what they hit: sides, fall-off, thresholds, death and drops.
    /// </summary>
    public class Combat : Host
    {
        private static Destroyable Target(string tag, Vector3 at, float radius = 1, float health = 100)
        {
            var go = Obj("Target" + tag, at, tag);
            go.AddComponent<SphereCollider>().radius = radius;
            var target = go.AddComponent<Destroyable>();
            target.health = health;
            return target;
        }

        /// <summary>
        /// Shots start at z = -3. Against a radius-1 target at the origin, the 0.1 radius sphere
        /// touches at about z = -1.1, roughly 0.19 s in, which is inside each 0.3 s run.
        /// </summary>
        private static T Shot<T>(string tag, float damage, Vector3 from) where T : Projectile
        {
            var go = Obj("Bullet", from);
            go.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
            go.AddComponent<SphereCollider>().radius = 0.1f;
            var shot = go.AddComponent<T>();
            shot.Setup(tag, damage);
            return shot;
        }

        /// <summary>
        /// Passing active false gives a template that starts hidden. Smoke and Fire are handed to a
        /// HealthStatus directly, so their own activeSelf is what the threshold case watches.
        /// </summary>
        private static Transform Prefab(string name, bool active = true)
        {
            var go = Obj(name, new Vector3(500, 500, 500));
            go.SetActive(active);
            return go.transform;
        }

        /// <summary>
        /// Counts only objects named with the "(Clone)" suffix that Instantiate appends, so the
        /// template itself never counts.
        /// </summary>
        private static int Clones(string name) => All<Transform>().Count(t => t.name == name + "(Clone)");

        [Theory]
        [InlineData("Player", "Enemy", 96)]
        [InlineData("Player", "Base", 100)]
        [InlineData("Player", "Player", 100)]
        [InlineData("Enemy", "Player", 96)]
        [InlineData("Enemy", "Base", 96)]
        [InlineData("Enemy", "Enemy", 100)]
        [InlineData("Untagged", "Enemy", 100)]
        public void BulletsHurtOnlyTheOtherSide(string shooter, string target, float health)
        {
            // Damage is 4 against health 100. The expected 96 appears only when the sides differ:
            // a Player shot on an Enemy, or an Enemy shot on a Player or the Base. A Player shot
            // leaves the Base whole, and an Untagged shooter hurts nobody. In every row the bullet
            // is gone and exactly one Spark copy exists.
            var hit = Target(target, Vector3.zero);
            hit.hitEffect = Prefab("Spark");
            var bullet = Shot<Projectile>(shooter, 4, new Vector3(0, 0, -3));
            EngineHost.Run(0.3f);
            Assert.Equal(health, hit.health);
            Assert.True(bullet == null);
            var spark = All<Transform>().Single(t => t.name == "Spark(Clone)");
            // The spark sits at the contact point, about z = -1 on the side facing the shot,
            // checked to one decimal place.
            Assert.Equal(-1f, spark.position.z, 1);
        }

        [Fact]
        public void KillingBlowsAndPlainHittablesShowTheirEffects()
        {
            // Health is 10. The first shot of 4 leaves 6 and one Spark copy; after the killing
            // shot of 6 the count is still 1.
            var enemy = Target("Enemy", Vector3.zero, 1, 10);
            enemy.hitEffect = Prefab("Spark");
            Shot<Projectile>("Player", 4, new Vector3(0, 0, -3));
            EngineHost.Run(0.3f);
            Assert.Equal(1, Clones("Spark"));
            Shot<Projectile>("Player", 6, new Vector3(0, 0, -3));
            EngineHost.Run(0.3f);
            Assert.Equal(1, Clones("Spark"));

            // The Hittable sits on the parent Wall while the collider sits on the child Brick. One
            // Dust copy and a removed bullet are expected, so the hit must reach the Hittable
            // through the parent.
            var wall = Obj("Wall", new Vector3(10, 0, 0));
            wall.AddComponent<Hittable>().hitEffect = Prefab("Dust");
            var brick = Obj("Brick", new Vector3(10, 0, 0));
            brick.transform.SetParent(wall.transform);
            brick.AddComponent<SphereCollider>().radius = 1;
            var bullet = Shot<Projectile>("Player", 4, new Vector3(10, 0, -3));
            EngineHost.Run(0.3f);
            Assert.Equal(1, Clones("Dust"));
            Assert.True(bullet == null);
            EngineHost.Run(1.2f);
            Assert.Equal(0, Clones("Dust") + Clones("Spark"));
        }

        [Fact]
        public void ShellDamageFallsOffOnTheGround()
        {
            // The shell comes from the Enemy side with damage 100 and radius 4. The expected
            // healths fit a linear fall-off over ground (x, z) distance from the blast near (0, ?,
            // -1), ignoring height. The Base at 1 loses 75, the Player at 2 loses 50, and the
            // raised Player straight above loses the full 100 of its 150. The Player at 4.5 is out
            // of range, and the Enemy at 1 is on the shooter's side.
            var targets = new[]
            {
                Target("Base", Vector3.zero),
                Target("Player", new Vector3(2, 0, -1)),
                Target("Player", new Vector3(0, 5, -1), 1.5f, 150),
                Target("Player", new Vector3(4.5f, 0, -1)),
                Target("Enemy", new Vector3(1, 0, -1), 0.5f),
                Target("Player", new Vector3(8, 0, -1)),
            };
            var shell = Shot<Shell>("Enemy", 100, new Vector3(0, 0, -3));
            shell.radius = 4;
            shell.explosionEffect = Prefab("Blast");
            EngineHost.Run(0.3f);
            var healths = new[] { 25f, 50, 50, 100, 100, 100 };
            for (int i = 0; i < targets.Length; i++)
            {
                Assert.Equal(healths[i], targets[i].health, 0.5);
            }
            Assert.Equal(-1f, All<Transform>().Single(t => t.name == "Blast(Clone)").position.z, 1);
            Assert.True(shell == null);
        }

        [Fact]
        public void ThresholdsFlashAndSoundFollowTheHealth()
        {
            var target = Target("Enemy", Vector3.zero);
            var go = target.gameObject;
            var smoke = Prefab("Smoke", false).gameObject;
            var fire = Prefab("Fire", false).gameObject;
            target.statuses = new[]
            {
                new HealthStatus { threshold = 0.5f, effects = new[] { smoke } },
                new HealthStatus { threshold = 0.2f, effects = new[] { fire } },
            };
            target.audioSource = go.AddComponent<AudioSource>();
            target.hitAudioClips = new[] { new AudioClip { name = "hit" } };
            target.healthFill = go.AddComponent<Image>();
            // Reading material makes and keeps the renderer's own copy, so paint is the very
            // object whose colour each step checks.
            var paint = go.AddComponent<MeshRenderer>().material;
            paint.color = Color.red;
            EngineHost.Frame();
            Assert.Equal(1f, target.healthPercent);

            // Health runs from 100: -40 gives 60 (both off), -20 gives 40 (smoke, under 0.5), -25
            // gives 15 (smoke and fire, under 0.2), +50 gives 65 (both off), -60 gives 5 (both
            // on). The clip is cleared each time, so only the negative changes are expected to set
            // one.
            var steps = new[] { (-40f, false, false), (-20f, true, false), (-25f, true, true), (50f, false, false), (-60f, true, true) };
            foreach (var (change, smoking, burning) in steps)
            {
                target.audioSource.clip = null;
                target.ChangeHealth(change);
                Assert.Equal((smoking, burning), (smoke.activeSelf, fire.activeSelf));
                Assert.Equal(change < 0, target.audioSource.clip != null);
                Assert.Equal(target.health / 100f, target.healthFill.fillAmount);
                // Right after a change the paint is white. After a further zero change and 0.12 s
                // it is red again.
                Assert.Equal(Color.white, paint.color);
                target.ChangeHealth(0);
                EngineHost.Run(0.12f);
                Assert.Equal(Color.red, paint.color);
            }
            // From health 5 after the last step, factor 2 is expected to give health 10 with
            // healthPercent 1.
            target.SetHealthWithFactor(2);
            Assert.Equal((10f, 1f), (target.health, target.healthPercent));
        }

        [Fact]
        public void DeathShowsEffectsDropsOnceAndRemovesTheBody()
        {
            // Health 10, so the first -10 kills. The second lethal change must not add a second
            // Boom or Medkit, which the Single and Clones checks hold it to.
            var target = Target("Enemy", new Vector3(5, 0, 5), 1, 10);
            var go = target.gameObject;
            var bar = new GameObject("Bar", typeof(RectTransform));
            bar.transform.SetParent(go.transform);
            target.healthBar = (RectTransform)bar.transform;
            var piece = Obj("Piece");
            piece.transform.SetParent(go.transform);
            piece.AddComponent<MeshRenderer>();
            go.AddComponent<bl_MiniMapItem>();
            target.deathEffect = Prefab("Boom");
            target.explodeWhenDeath = true;
            target.itemDrops = new[] { Prefab("Medkit", false) };
            target.dropChance = 1;
            target.dropOffset = 2;
            target.audioSource = go.AddComponent<AudioSource>();
            target.deathAudioClips = new[] { new AudioClip { name = "death" } };
            EngineHost.Frame();

            target.ChangeHealth(-10);
            target.ChangeHealth(-10);
            EngineHost.Frame();
            Assert.False(bar.activeSelf);
            Assert.Equal("death", target.audioSource.clip.name);
            // Boom appears at the body's position, and the Medkit at that position raised by
            // dropOffset on y: (5, 0, 5) becomes (5, 2, 5).
            Assert.Equal(new Vector3(5, 0, 5), All<Transform>().Single(t => t.name == "Boom(Clone)").position);
            var drop = All<Transform>().Single(t => t.name == "Medkit(Clone)");
            Assert.Equal(new Vector3(5, 2, 5), drop.position);
            // The body loses collision and its bl_MiniMapItem and gains an ObjectSink. The child
            // renderer piece gets a Rigidbody, a MeshRendererFadeBlack and its own ObjectSink.
            Assert.False(go.GetComponent<Collider>().enabled);
            Assert.NotNull(go.GetComponent<ObjectSink>());
            Assert.Null(go.GetComponent<bl_MiniMapItem>());
            Assert.NotNull(piece.GetComponent<Rigidbody>());
            Assert.NotNull(piece.GetComponent<MeshRendererFadeBlack>());
            Assert.NotNull(piece.GetComponent<ObjectSink>());
            // The body is destroyed within 1.05 s while the Boom copy outlives it; 4 s later the
            // copy is gone too.
            EngineHost.Run(1.05f);
            Assert.True(go == null);
            Assert.Equal(1, Clones("Boom"));
            EngineHost.Run(4);
            Assert.Equal(0, Clones("Boom"));
        }

        [Fact]
        public void DeathWithoutSinkDropOrWaitLeavesTheBody()
        {
            // Health 100 taking -150 ends at -50, so healthPercent -0.5 shows health is not
            // clamped at zero. With sinking off and no wait, the body stays for 10 s with its
            // collider on. A drop chance of 0 spawns no Medkit, even from an active template.
            var target = Target("Base", Vector3.zero);
            target.sinkAfterDeath = false;
            target.destroyWaitTime = 0;
            target.itemDrops = new[] { Prefab("Medkit") };
            target.dropChance = 0;
            EngineHost.Frame();
            target.ChangeHealth(-150);
            EngineHost.Run(10);
            Assert.True(target != null);
            Assert.True(target.GetComponent<Collider>().enabled);
            Assert.Null(target.GetComponent<ObjectSink>());
            Assert.Equal(0, Clones("Medkit"));
            Assert.Equal(-0.5f, target.healthPercent);
        }
    }
}
