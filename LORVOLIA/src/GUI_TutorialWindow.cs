/*
 * Exposes an inspector-assigned OK button reference and contains no logic.
 */
using UnityEngine;

public class GUI_TutorialWindow : MonoBehaviour {

    public UIButton okButton;

}
