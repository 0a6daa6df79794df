using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    // The cats, their fever and SP, in a run from the start.
    public class FeverTests
    {
        // Gauge points as hits give them, until the gauge is full.
        private static void FillGauge()
        {
            for (int i = 0; i < 100 && !PlayerCtrl.Instance.IsFevering(); i++)
            {
                FeverIndicator.Instance.FeverChange(1f);
            }
        }

        // A hit fills the gauge; full, the fever starts through EventManager: bullets move at a
        // quarter speed, the background at twice; after the white cat's 10 s it ends and all is back.
        [Fact]
        public void AFullGaugeStartsAFeverThatEndsAfterTheCatsFeverTime()
        {
            BallTests.Battle(1);
            for (int i = 0; i < 40 && FeverIndicator.Instance.getFeverCount() == 0f; i++)
            {
                TestGame.Run("swipe 540 560 540 1200", "step 100");
            }
            Assert.True(FeverIndicator.Instance.getFeverCount() > 0f);

            BackgroundMovementAnimation background = Object.FindObjectOfType<BackgroundMovementAnimation>();
            float speed = background.speedMax;
            Transform bullet = BallTests.Bullet("EnemyBullet01", new Vector3(0f, 6f, 80f)).transform;
            TestGame.Run("step 1");
            Vector3 at = bullet.position;
            TestGame.Run("step 1");
            float step = Vector3.Distance(at, bullet.position);
            FillGauge();
            Assert.True(PlayerCtrl.Instance.IsFevering());
            at = bullet.position;
            TestGame.Run("step 1");
            Assert.Equal(0.25f, Vector3.Distance(at, bullet.position) / step, 2);
            Assert.Equal(2f * speed, background.speedMax);

            TestGame.Run("step 590");
            Assert.True(PlayerCtrl.Instance.IsFevering());
            TestGame.Run("step 20");
            Assert.False(PlayerCtrl.Instance.IsFevering());
            Assert.Equal(0f, FeverIndicator.Instance.getFeverCount());
            Assert.Equal(speed, background.speedMax);
            FeverIndicator.Instance.FeverChange(1f);
            Assert.Equal(1f, FeverIndicator.Instance.getFeverCount());
        }

        // The gauge holds 2 s after the last hit, then drains 10 a second; the dog cat never fills it.
        [Theory]
        [InlineData(0)]
        [InlineData(3)]
        public void TheGaugeDrainsAfterTwoSecondsWithoutAHit(int cat)
        {
            BallTests.Battle(1, cat: cat);
            for (int i = 0; i < 10; i++)
            {
                FeverIndicator.Instance.FeverChange(1f);
            }
            float full = cat == 3 ? 0f : 10f;
            Assert.Equal(full, FeverIndicator.Instance.getFeverCount());
            TestGame.Run("step 115");
            Assert.Equal(full, FeverIndicator.Instance.getFeverCount());
            TestGame.Run("step 45");
            Assert.InRange(FeverIndicator.Instance.getFeverCount(), full * 0.3f, full * 0.37f);
        }

        // The punk cat's fever interrupts every enemy (1 damage), makes each taunt next, and lasts 11.25 s.
        [Fact]
        public void ThePunkCatsFeverMakesEveryEnemyTaunt()
        {
            BallTests.Battle(1, cat: 1);
            Dictionary<EnemyBase, int> hp = BallTests.Enemies().ToDictionary(e => e, e => e.HP);
            FillGauge();
            Assert.All(hp.Keys, e => Assert.Equal(hp[e] - 1, e.HP));
            Dictionary<EnemyBase, string> next = BallTests.NextActions();
            Assert.NotEmpty(next);
            Assert.All(next.Values, a => Assert.Equal("Taunt", a));
            TestGame.Run("step 360");
            Assert.True(PlayerCtrl.Instance.IsFevering());
            TestGame.Run("step 20");
            Assert.False(PlayerCtrl.Instance.IsFevering());
        }

        // A ball's hit on an enemy gives the white cat the ball's SP charge (2 at level 1, no combo yet)
        // and the robot cat 1 SP.
        [Theory]
        [InlineData(0, 2f)]
        [InlineData(2, 1f)]
        public void AHitGivesTheCatsSp(int cat, float sp)
        {
            BallTests.Battle(1, cat: cat);
            for (int i = 0; i < 40 && PlayerCtrl.Instance.sp == 0f; i++)
            {
                TestGame.Run("swipe 540 560 540 1200");
                for (int f = 0; f < 100 && PlayerCtrl.Instance.sp == 0f; f++)
                {
                    TestGame.Run("step 1");
                }
            }
            Assert.Equal(sp, PlayerCtrl.Instance.sp, 3);
        }
    }
}
