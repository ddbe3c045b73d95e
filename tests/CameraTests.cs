/*
 * Each test builds the home scene, types finger gestures as host commands and runs frames until
 * the fingers have played out, then checks where Camera.main ended up or which screen messages
 * were published. Fingered drains the queued finger frames and then runs the extra frames asked
 * for, which lets the camera's smoothing finish before anything is read. All tests share the App
 * collection, so xUnit runs them one at a time against the one backend.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>C1: fingers on the home scene move the camera around its target, and gestures are published.</summary>
    [Collection("App")]
    public class CameraTests
    {
        /// <summary>
        /// Read anew on every use, so each assertion sees the camera after the frames just run.
        /// </summary>
        static Vector3 CameraPos => Camera.main.transform.position;

        [Fact]
        public void FingersOrbitZoomAndPanTheCameraWithinItsLimits()
        {
            HomeSceneTests.BuildHome();
            // The start is 3 units in front of the origin, which the later magnitude checks treat
            // as the orbit's centre.
            Assert.Equal(new Vector3(0, 0, -3), CameraPos);

            App.Do("drag 300 900 700 900");
            // The 40 frames after the gesture let the orbit ease to rest before the position is
            // read.
            App.Fingered(40);
            Assert.True(CameraPos.x < -1f, "a drag to the right turns the camera around the body: " + CameraPos);
            // An orbit keeps the distance: the length stays 3 to two decimals even though x has
            // moved past -1.
            Assert.Equal(3f, CameraPos.magnitude, 2);

            // A pinch of 3 asks for far more zoom than allowed, so the distance lands on the clamp
            // of 1.
            App.Do("pinch 3");
            App.Fingered(80);
            Assert.Equal(1f, CameraPos.magnitude, 2);   // spread fingers zoom in, down to the minimum distance
            // Six pinches of 0.05 ask for much more than the range allows, so the distance stops
            // at the upper clamp of 6.
            for (int i = 0; i < 6; i++) App.Do("pinch 0.05");
            App.Fingered(120);
            Assert.Equal(6f, CameraPos.magnitude, 2);   // and pinching out stops at the maximum

            // The height before the two-finger drag; the pan must lower it by more than 0.05.
            float y = CameraPos.y;
            App.Do("drag 400 900 400 1300 2");
            App.Fingered(40);
            Assert.True(CameraPos.y < y - 0.05f, "two fingers moving up pan the camera down: " + CameraPos);

            // Publishing with true asks for a reset; 120 frames give the move time to come within
            // 0.05 of the start.
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));
            App.Frames(120);
            Assert.True((CameraPos - new Vector3(0, 0, -3)).magnitude < 0.05f, "reset puts the camera back: " + CameraPos);
        }

        [Fact]
        public void DragsStayWithinTheLimitsAroundTheFocusAcrossTheZeroAngle()
        {
            HomeSceneTests.BuildHome();
            // Maps an Euler angle from 0..360 to -180..180, so a pitch stored as 340 reads -20.
            static float Angle(float euler) => Mathf.DeltaAngle(0, euler);

            // A focus looking up 20 degrees (its pitch reads 340): a small drag down stays within 60 degrees of it.
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, Vector3.zero, 3f, Quaternion.Euler(-20, 0, 0)));
            // 60 frames let the camera reach the focus before the drag.
            App.Frames(60);
            App.Do("drag 540 940 540 900");
            App.Fingered(40);
            float pitch = Angle(Camera.main.transform.eulerAngles.x);
            // The pitch must stay between the focus (-20) and level; a wrap through 0 to 340 would
            // have failed the range without Angle.
            Assert.True(pitch > -20 && pitch < 0, "pitch " + pitch);

            // With the yaw limited to 30 degrees either side of the focus, a small drag left turns the yaw just below zero.
            var limits = Camera.main.GetComponent<CameraManager>().ANDROID_Params;
            (limits.ConstrainX, limits.mMinAngleX, limits.mMaxAngleX) = (true, -30f, 30f);
            // A 40 px drag left, after the yaw limit of ±30 was set on the manager's parameters.
            App.Do("drag 580 900 540 900");
            App.Fingered(40);
            float yaw = Angle(Camera.main.transform.eulerAngles.y);
            Assert.True(yaw < 0 && yaw > -30, "yaw " + yaw);
        }

        [Fact]
        public void GesturesArePublishedAsScreenMessages()
        {
            HomeSceneTests.BuildHome();
            // The counters add up over the whole test; each later assertion reads the totals so
            // far.
            int clicks = 0, releases = 0, doubles = 0, pushes = 0, pushReleases = 0;
            var m = MessageManager.getInstance();
            m.Subscribe<ScreenClickMessage>(_ => clicks++);
            m.Subscribe<ScreenClickReleaseMessage>(_ => releases++);
            // The check runs inside the handler: a double tap at screen (100, 1700) must arrive
            // with that position and z of 0.
            m.Subscribe<ScreenDoubleClickMessage>(e => { doubles++; Assert.Equal(new Vector3(100, 1700, 0), e.Position); });
            m.Subscribe<ScreenLongPushMessage>(_ => pushes++);
            m.Subscribe<ScreenLongPushReleaseMessage>(_ => pushReleases++);

            App.Do("tap 100 1700");
            App.Fingered(20);
            // A single tap gives one click and one release, and no double click or long push.
            Assert.Equal((1, 1, 0, 0), (clicks, releases, doubles, pushes));

            App.Do("dbltap 100 1700");
            App.Fingered(20);
            Assert.Equal(1, doubles);

            App.Do("hold 100 1700");
            App.Do("tap 100 1700");
            App.Fingered(5);
            // The hold, ended by the following tap, gives exactly one long push and one long-push
            // release.
            Assert.Equal((1, 1), (pushes, pushReleases));
        }
    }
}
