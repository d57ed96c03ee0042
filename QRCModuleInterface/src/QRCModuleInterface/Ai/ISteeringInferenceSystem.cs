using UnityEngine;

namespace QRCModuleInterface.Ai {

    /// <summary>
    /// Representes an inference system for steering towards a target.
    /// </summary>
    public interface ISteeringInferenceSystem {

        /// <summary>
        /// Calculates an angle to steer towards the target depending on inference system's ability and handling.
        /// </summary>
        /// <param name="transform">The transform of the vehicle that is steering.</param>
        /// <param name="targetPosition">The target position.</param>
        /// <param name="angle">The angle of the input, out from -1 to 1.</param>
        void Inference(Transform transform, Vector3 targetPosition, out float angle);
    }
}
