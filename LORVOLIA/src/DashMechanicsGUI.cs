/*
 * Binds the text boxes under this panel to the public fields of the racer's DashMechanics
 * component. On every frame, each child GDUIInput label is matched to a field by name, and
 * unselected boxes are refreshed with the field's value. On submit, float and Vector3 values are
 * parsed from the box and written into the field. Start must fill the matches with
 * UpdateFieldValues before ConnectEvents, because boxes without a match get no submit handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class DashMechanicsGUI : AbstractGDGui
{
    #region Private Data Members
    private DashMechanics dashMechanics;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // base.Start is called first so that racerBase and InputBoxes exist before they are used
        // below.
        base.Start();
        if (racerBase != null)
        {
            dashMechanics = racerBase.GetComponent<DashMechanics>();
        }
        UpdateFieldValues();
        ConnectEvents();
    }

    // NOTE: If there are performance issues, watch this method out
    private void Update()
    {
        UpdateFieldValues();
    }
    #endregion

    #region Private Methods
    protected override void UpdateFieldValues()
    {
        if (dashMechanics != null)
        {
            // Only public fields are listed, so only those can be shown or edited.
            List<FieldInfo> localList = new List<FieldInfo>(dashMechanics.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    // Label spaces are dropped and case is ignored, so "Dash Cooldown" matches
                    // dashCooldown.
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        // A box that currently has focus is not refreshed, which keeps the user's
                        // partial input intact.
                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(dashMechanics).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
                        }
                    }
                }
            }        
        }
    }
    #endregion

    #region Public Methods
    public override void OnSubmit(GameObject go)
    {
        GameObject parentGO = go.transform.parent.gameObject;
        if (parentGO != null)
        {
            GDUIInput input = parentGO.GetComponent<GDUIInput>();
            if (input != null)
            {
                // The event comes from the input element, so the GDUIInput is read from its
                // parent, and the field to write is that GDUIInput's first match.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // Float and Vector3 fields are handled here; a field of any other type is not
                // changed.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(dashMechanics, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    // For example, "2, 0, 5" becomes the three parts "2", " 0" and " 5".
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("DashMechanicsGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(dashMechanics, new Vector3(xVal, yVal, zVal));
                }
            }
        }        
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion
}
