using UnityEngine;

namespace QRCModuleInterface {
    /// <summary>
    /// Provides functionality that can be used to internationalize/unify the GUI. (e.g. to set labels)
    /// </summary>
    public interface IGuiHelper {

        /// <summary>
        /// The game camera instance.
        /// </summary>
        Camera GameCamera { get; }

        /// <summary>
        /// The GUI camera instance.
        /// </summary>
        Camera GuiCamera { get; }

        /// <summary>
        /// Sets labelObj.GetComponent<UILabel>().text or labelObj.GetComponent<UILabelLV>().text, depending on isLv.
        /// </summary>
        /// <param name="labelObj">The GameObject with a UILabel or UILabelLV.</param>
        /// <param name="text">The text to set.</param>
        /// <param name="isLv">True if the component is a UILabelLV, False otherwise.</param>
        void SetText(GameObject labelObj, string text, bool isLv);

        /// <summary>
        /// Sets a NGUI slider to the given value.
        /// </summary>
        /// <param name="sliderObj">The GameObject with a UISlider and UISlider_RangeMarkerScript.</param>
        /// <param name="val">The value to set. Gets clamped between 0 and 1.</param>
        void SetSlider(GameObject sliderObj, float val);

        /// <summary>
        /// Sets a GameObject with a UI2DSprite to the specified sprite.
        /// </summary>
        /// <param name="spriteObj">The GameObject with the UI2DSprite.</param>
        /// <param name="name">The name of the spritesheet.</param>
        void SetSprite(GameObject spriteObj, string name);
    }
}
