using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class DurableModifierTests
    {
        [Fact]
        public void ExpiresAfterItsDurationAndLaterWhenExtended()
        {
            Engine.Reset();
            // With one-second frames, a frame count reads directly as seconds.
            Engine.FrameTime = 1f;
            SmokeGrenadeModifier smoke = new SmokeGrenadeModifier(2f);
            Engine.Frame();
            Engine.Frame();
            Assert.False(smoke.IsExpired);

            // Frames 3 to 5 are covered by the extension, and the sixth frame expires it.
            smoke.ExtendDuration(3f);
            Engine.Run(3);
            Assert.False(smoke.IsExpired);
            Engine.Frame();
            Assert.True(smoke.IsExpired);
        }

        [Fact]
        public void ExtendingByNothingEndsIt()
        {
            Engine.Reset();
            SmokeGrenadeModifier smoke = new SmokeGrenadeModifier(10f);
            // Even with a 10-second duration, the zero extension is expected to end it within 100
            // frames at the default frame time.
            smoke.ExtendDuration(0f);
            Engine.Run(100);
            Assert.True(smoke.IsExpired);
        }
    }
}
