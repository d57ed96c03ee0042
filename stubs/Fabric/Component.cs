// Stand-in for the Fabric audio middleware: a Fabric component (group) that holds its volume.
namespace Fabric
{
    public class Component : UnityEngine.MonoBehaviour
    {
        private float volume = 1f;

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }
    }
}
