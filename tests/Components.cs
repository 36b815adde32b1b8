using System.Linq;
using System.Text.RegularExpressions;
using TeltaNix.Extensions;
using TeltaNix.UI;
using TeltaNix.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The small components, ExampleScript, Parent and Player, run by the engine's frames.
    /// </summary>
    public class Components : Host
    {
        private static Transform Point(Vector3 position, Vector3 euler)
        {
            var t = Obj("Waypoint", position).transform;
            t.rotation = Quaternion.Euler(euler);
            return t;
        }

        [Fact]
        public void RouterMovesTurnsAndCallsBackOnArrival()
        {
            var router = Obj("Camera").AddComponent<Router>();
            var waypoint = Point(new Vector3(10, 5, 0), new Vector3(30, 90, 0));
            int calls = 0;
            // A route of duration 1 has not called back at 0.5 s and has called back exactly once
            // by 1.1 s. It ends on the waypoint's position, facing its forward to within 0.001.
            router.Route(waypoint, 1, () => calls++);
            EngineHost.Run(0.5f);
            Assert.Equal(0, calls);
            EngineHost.Run(0.6f);
            Assert.Equal(1, calls);
            Assert.Equal(waypoint.position, router.transform.position);
            Assert.True((router.transform.forward - waypoint.forward).magnitude < 0.001f);

            var target = Obj("Target", new Vector3(10, 0, 10)).transform;
            // LookRoute ends facing the target rather than the waypoint's rotation: from (0, 0,
            // 10) toward (10, 0, 10) is +x, a yaw of 90.
            router.LookRoute(Point(new Vector3(0, 0, 10), Vector3.zero), target, 1, () => calls += 10);
            EngineHost.Run(1.1f);
            Assert.Equal(11, calls);
            Assert.Equal(90f, router.transform.eulerAngles.y, 1);
            // A Route with no duration or callback leaves the count at 11.
            router.Route(waypoint);
            EngineHost.Run(2.1f);
            Assert.Equal(11, calls);
        }

        [Fact]
        public void ScalerSwingsBetweenItsScales()
        {
            var go = new GameObject("Badge");
            go.SetActive(false);
            var scaler = go.AddComponent<Scaler>();
            scaler.targetScale = new Vector3(2, 2, 2);
            go.SetActive(true);
            // The scale reaches the target (2, 2, 2) after 1 s and swings back to one after
            // another 1 s.
            EngineHost.Run(1);
            Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
            EngineHost.Run(1);
            Assert.Equal(Vector3.one, go.transform.localScale);
        }

        [Fact]
        public void RemoveAfterTimeAndDisableOnAndroid()
        {
            var shell = Obj("Shell");
            shell.AddComponent<RemoveAfterTime>().removeAfterTime = 0.5f;
            var hidden = Obj("Hidden");
            hidden.AddComponent<DisableOnAndroid>();
            // One frame is enough here for DisableOnAndroid to hide its object. The shell with a
            // 0.5 s life is still present at 0.4 s and gone by 0.6 s.
            EngineHost.Frame();
            Assert.False(hidden.activeSelf);
            EngineHost.Run(0.4f);
            Assert.True(shell != null);
            EngineHost.Run(0.2f);
            Assert.True(shell == null);
        }

        [Theory]
        [InlineData(1, 3, 6, 15, 6)]
        [InlineData(-4, 3, 15, 6, 2)]
        [InlineData(9, 3, 2, 6, 15)]
        public void GaussRandomFavoursThePosition(int position, int total, int w0, int w1, int w2)
        {
            // Counts from 5400 draws are compared with the weights. For position 1 of 3, weights
            // 6, 15, 6 sum to 27, giving expected counts 1200, 3000 and 1200, each allowed 162
            // either way. Positions -4 and 9 lie outside 0..2, yet every draw still indexes
            // counts, and the weight moves to the nearer end.
            var counts = new int[total];
            for (int i = 0; i < 5400; i++)
            {
                counts[Tools.GaussRandom(position, total)]++;
            }
            float sum = w0 + w1 + w2;
            Assert.Equal(5400 * w0 / sum, counts[0], 5400 * 0.03);
            Assert.Equal(5400 * w1 / sum, counts[1], 5400 * 0.03);
            Assert.Equal(5400 * w2 / sum, counts[2], 5400 * 0.03);
        }

        [Theory]
        [InlineData(1, 0, 90, 0, 1)]
        [InlineData(1, 0, -90, 0, -1)]
        [InlineData(2, 1, 180, -2, -1)]
        [InlineData(0, 3, 450, -3, 0)]
        public void RotateTurnsCounterClockwise(float x, float y, float degrees, float rx, float ry)
        {
            // Counter-clockwise: (1, 0) by 90 gives (0, 1). 450 degrees acts as 90, so (0, 3)
            // gives (-3, 0).
            var v = new Vector2(x, y).Rotate(degrees);
            Assert.Equal(rx, v.x, 4);
            Assert.Equal(ry, v.y, 4);
        }

        [Fact]
        public void ExampleScriptCountsItsPicksAndZoomsOut()
        {
            // The stub's Camera.main only returns an enabled camera on an active object tagged
            // MainCamera, so the tag is needed for the script to find it.
            var camera = Obj("Main Camera", default, "MainCamera").AddComponent<Camera>();
            camera.orthographic = true;
            var go = new GameObject("Example");
            go.SetActive(false);
            var example = go.AddComponent<ExampleScript>();
            example.count = 3;
            example.seed = 1;
            example.zoomDuration = 1;
            go.SetActive(true);
            EngineHost.Frame();
            // Each logged "Random result" line carries a count. Three lines summing to 1000, with
            // the middle count between 500 and 610, are expected for seed 1.
            var counts = Regex.Matches(Log, @"Random result: (\d) count is (\d+)").Select(m => int.Parse(m.Groups[2].Value)).ToArray();
            Assert.Equal(3, counts.Length);
            Assert.Equal(1000, counts.Sum());
            Assert.InRange(counts[1], 500, 610);

            // With zoomDuration 1, halfway through the size lies between 4.01 and 17.9 and the
            // camera is still orthographic. After 1.1 s the size is 4, the camera is perspective,
            // and the field of view is 1.54.
            example.ZoomOut();
            EngineHost.Run(0.5f);
            Assert.InRange(camera.orthographicSize, 4.01f, 17.9f);
            Assert.True(camera.orthographic);
            EngineHost.Run(0.6f);
            Assert.Equal(4f, camera.orthographicSize);
            Assert.False(camera.orthographic);
            Assert.Equal(1.54f, camera.fieldOfView);
        }

        [Fact]
        public void ParentShowsButtonEdgesAndFadesInThenOut()
        {
            var go = new GameObject("Parent");
            go.SetActive(false);
            var canvas = new GameObject("Intro");
            canvas.AddComponent<CanvasGroup>();
            var parent = go.AddComponent<Parent>();
            parent.fader = canvas.AddComponent<CanvasFader>();
            parent.text = go.AddComponent<UnityEngine.UI.Text>();
            go.SetActive(true);

            // Holding Fire shows "Fire is down." on the first frame only; the next frame clears
            // it. The frame after release, with JoyStick held, shows "Fire is up."
            Input.SetButton("Fire", true);
            EngineHost.Frame();
            Assert.Equal("Fire is down.", parent.text.text);
            EngineHost.Frame();
            Assert.Equal("", parent.text.text);
            Input.SetButton("Fire", false);
            Input.SetButton("JoyStick", true);
            EngineHost.Frame();
            Assert.Equal("Fire is up.", parent.text.text);

            // Func1 is reached by name through SendMessage. By 2.1 s the intro group is fully
            // shown and CloseIntro has begun. It has not ended by 4.6 s, but by 5.2 s it has ended
            // and the intro object is inactive.
            go.SendMessage("Func1", "hello");
            EngineHost.Run(2.1f);
            Assert.Equal(1f, canvas.GetComponent<CanvasGroup>().alpha);
            Assert.Contains("CloseIntro start...", Log);
            EngineHost.Run(2.5f);
            Assert.DoesNotContain("CloseIntro end...", Log);
            EngineHost.Run(0.6f);
            Assert.Contains("CloseIntro end...", Log);
            Assert.False(canvas.activeSelf);
        }

        [Fact]
        public void PlayerDrivesForwardAndTurns()
        {
            var player = Obj("Player").AddComponent<Player>();
            // Vertical 1 for 1 s moves 20 units along +z, and Horizontal -1 for 1 s turns to yaw
            // 330. Vertical -0.5 then backs 10 units along that heading, so x gains 10 sin 30 = 5
            // and z loses 10 cos 30, about 8.66.
            Input.SetAxis("Vertical", 1);
            EngineHost.Run(1);
            Assert.Equal(20f, player.transform.position.z, 2);
            Input.SetAxis("Vertical", 0);
            Input.SetAxis("Horizontal", -1);
            EngineHost.Run(1);
            Assert.Equal(330f, player.transform.eulerAngles.y, 2);
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", -0.5f);
            EngineHost.Run(1);
            Assert.Equal(5f, player.transform.position.x, 2);
            Assert.Equal(20f - 10f * Mathf.Cos(30 * Mathf.Deg2Rad), player.transform.position.z, 2);
        }
    }
}
