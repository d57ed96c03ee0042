using System.Collections.Generic;
using System.Reflection; 
using UnityEngine;

/// <summary>
/// One labelled row: the label names the target field, the input or checkbox edits it.
/// </summary>
public class GDUIInput : MonoBehaviour
{
    #region Serialized Data Members
    public UICheckbox checkElement;
    public UIInput inputElement;
    public UILabel labelElement;
    #endregion

    #region Public Data Members
    /// <summary> 
    ///  MemberInfo is able to hold information for a method, field, property, or event 
    ///  We need this information about our members so we are able to correctly set
    /// the value passed in through the textfields
    /// </summary>
    [HideInInspector]
    public List<MemberInfo> refMember;
    #endregion

    #region Unity Methods
    private void Start()
    {

    }

    private void Update()
    {

    }
    #endregion


}
