/*
 * Binds the text boxes under this panel to the public fields of the racer's BoosterPart. Each
 * frame, the label of every child GDUIInput is matched by name to a field, and the field's value
 * is shown in the box unless the box is selected. On submit, float and Vector3 fields are parsed
 * from the box text and written back. The matching must run in Start before ConnectEvents, which
 * hooks only boxes that found a field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class BoosterGUI : AbstractGDGui
{
    #region Private Data Members
    private BoosterPart booster;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // This runs before the booster lookup because base.Start is what sets racerBase and
        // InputBoxes.
        base.Start();
        if (racerBase != null)
        {
            booster = racerBase.GetComponent<BoosterPart>();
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
        if (booster != null)
        {
            // Only public fields can be bound, since GetFields() is called with no binding flags.
            List<FieldInfo> localList = new List<FieldInfo>(booster.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    // Matching lowercases both sides and drops the label's spaces; for example,
                    // "Boost Power" matches boostPower.
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        // Skipping the selected box keeps the per-frame refresh from replacing
                        // what the user is typing.
                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(booster).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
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
                // The submit event fires on the input element, so the GDUIInput and its matched
                // field are read from the element's parent.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // Only Single and Vector3 fields are handled; other field types are left
                // untouched.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(booster, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    // For example, "0, 1, 0" splits on commas into three strings that are parsed
                    // as x, y and z.
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("ShieldGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(booster, new Vector3(xVal, yVal, zVal));
                }
            }
        }
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion
}
