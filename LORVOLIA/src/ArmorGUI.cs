/*
 * Shows the racer's armor settings as text boxes and writes edits back into them. Each frame,
 * every child GDUIInput label is matched by name to a public field of the armor object, and
 * unselected boxes are refreshed with the field's value. On submit, the text is parsed as a float,
 * int or Vector3 depending on the field's type and stored back. Start must fill refMember through
 * UpdateFieldValues before ConnectEvents, since only matched boxes receive a submit handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class ArmorGUI : AbstractGDGui
{
    #region Private Data Members
    private ARacerArmor armor;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // base.Start must come first because it sets racerBase and InputBoxes.
        base.Start();
        if (racerBase != null)
        {
            // The armor comes from the racer's Armor member rather than from GetComponent.
            armor = racerBase.Armor;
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
        if (armor != null)
        {
            // Only public fields are returned here. The list is read anew on each call, so every
            // frame does a reflection pass per box.
            List<FieldInfo> localList = new List<FieldInfo>(armor.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    // Comparison is case-insensitive after spaces are removed from the label; for
                    // example, "Max Health" matches maxHealth.
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        // Selected boxes keep the user's text until it is submitted.
                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(armor).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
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
                // The submitted GameObject is the input element; its parent holds the GDUIInput,
                // whose first refMember entry is the field to write.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // Field types are compared by name. Any type other than Single, Int32 or Vector3
                // is ignored.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(armor, val);
                        
                }
                else if (fieldInfo.FieldType.Name == "Int32")
                {
                    // Unlike the float branch, this accepts only integer text; for example, "12"
                    // is valid but "12.5" makes int.Parse throw.
                    int val = int.Parse(input.inputElement.text);
                    fieldInfo.SetValue(armor, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    // Parentheses are stripped again so that both "x, y, z" and "(x, y, z)" parse
                    // to three parts.
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("AeroDynamicsGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(armor, new Vector3(xVal, yVal, zVal));
                }
            }
        }        
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion
}
