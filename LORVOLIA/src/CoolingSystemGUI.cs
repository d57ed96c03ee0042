/*
 * Binds the text boxes under this panel to the public fields of the racer's CoolingSystemPart.
 * Each frame, every child GDUIInput label is matched case-insensitively to a field name, and the
 * current value is shown in the box unless the user has it selected. On submit, the typed text is
 * parsed as a float, int or Vector3 according to the field's type and written back. Start must
 * build the matches with UpdateFieldValues before ConnectEvents, which attaches handlers only to
 * boxes that found a field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class CoolingSystemGUI : AbstractGDGui
{
    #region Private Data Members
    private CoolingSystemPart cooler;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // base.Start fills racerBase and InputBoxes, both of which are needed before the cooler
        // lookup and UpdateFieldValues.
        base.Start();
        if (racerBase != null)
        {
            cooler = racerBase.GetComponent<CoolingSystemPart>();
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
        if (cooler != null)
        {
            // GetFields() without flags returns only public fields.
            List<FieldInfo> localList = new List<FieldInfo>(cooler.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    // Spaces are removed from the label and both names are lowercased, so "Cool
                    // Rate" matches coolRate.
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        // A selected box is left alone so that a pending edit survives the
                        // per-frame refresh.
                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(cooler).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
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
                // The event source is the input element; its parent holds the GDUIInput, and
                // refMember[0] is the field matched during the last refresh.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // Dispatch is by the field type's short name. Only Single, Int32 and Vector3 are
                // written, and any other type is skipped.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(cooler, val);
                }
                else if (fieldInfo.FieldType.Name == "Int32")
                {
                    // int.Parse accepts whole numbers only; for example, "3" parses but "3.0"
                    // throws.
                    int val = int.Parse(input.inputElement.text);
                    fieldInfo.SetValue(cooler, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    // Parentheses are removed in case the user typed the value as "(x, y, z)".
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("ShieldGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(cooler, new Vector3(xVal, yVal, zVal));
                }
            }
        }        
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion
}
