/*
 * Exposes the racer's AeroDynamics fields as editable text boxes. Every frame, each child
 * GDUIInput's label is matched by name to a public field, and the field's current value is written
 * into the box. When a box is submitted, its text is parsed back into that field. Start must run
 * UpdateFieldValues before ConnectEvents, because ConnectEvents attaches a submit handler only to
 * boxes whose refMember already holds a match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class AeroDynamicsGUI : AbstractGDGui
{
    #region Private Data Members
    private AeroDynamics aeroDynamics;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // base.Start runs first because it fills racerBase and InputBoxes, which both the
        // component lookup and UpdateFieldValues read.
        base.Start();
        if (racerBase != null)
        {
            aeroDynamics = racerBase.GetComponent<AeroDynamics>();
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
        if (aeroDynamics != null)
        {
            // GetFields() with no arguments returns only public fields, so a label naming a
            // non-public field never matches.
            List<FieldInfo> localList = new List<FieldInfo>(aeroDynamics.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    // Label spaces are stripped and case is ignored, so a label "Lift Force"
                    // becomes "liftforce" and matches a field named LiftForce.
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        // A box that is selected is skipped, so this per-frame refresh does not
                        // overwrite text the user is still typing.
                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(aeroDynamics).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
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
                // The handler is attached to the input element, and its parent carries the
                // GDUIInput. The target is the first matched field, which the per-frame refresh
                // keeps filled.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // The type is chosen by its short name. A field that is neither float nor Vector3
                // is left unchanged.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(aeroDynamics, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    // Text such as "1, 2.5, 0" splits into "1", " 2.5" and " 0". Single.Parse
                    // accepts the leading spaces.
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(aeroDynamics, new Vector3(xVal, yVal, zVal));
                }
            }
        }        
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion
}
