/*
 * Edits the racer's GravRunnerEngine at runtime. Public engine fields are bound to the panel's
 * text boxes by label name, the same way the other part panels work. In addition, one row per gear
 * is built for GearSpeeds and another for gearTimes, and the gear count is controlled by
 * GearNumberInput. UpdateGearsGUI adds or destroys rows to match the engine's gear count and
 * refreshes their text each frame. The gear handlers write into the engine arrays, rebuild the
 * rows and then call SetupGears. Each gear row's label holds its 1-based gear number, which the
 * handlers parse to find the array index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class GravEngineGUI : AbstractGDGui
{
    #region Serialized Data Members
    /// <summary>
    /// This prefab is instantiated for each per-gear row and must carry a GDUIInput with label and
    /// input elements.
    /// </summary>
    public GameObject GDGuiLabelInputPrefab;
    /// <summary>
    /// The local positions of these two labels are the anchors from which the speed and time rows
    /// are laid out.
    /// </summary>
    public GameObject GearSpeedsLabel;
    public GameObject gearTimesLabel;
    /// <summary>
    /// This is the box for the gear count; OnNumGearsChange reads its text through the GDUIInput on
    /// its parent.
    /// </summary>
    public UIInput GearNumberInput;
    #endregion

    #region Private Data Members
    private GravRunnerEngine gravEngine;

    // Stores origin position needed to adjust our labels and label inputs
    Vector3 speedLabelOrigin;
    /// <summary>
    /// These origins are captured in Start and stay zero if the matching label is not assigned.
    /// </summary>
    Vector3 timeLabelOrigin;

    // We will store information about our game play variable to allow for direct
    // observation and manipulation in the game
    List<GDUIInput> gearSpeedsUI;
    /// <summary>
    /// Index i in each list is the row for gear i + 1, and both lists are kept the same length as
    /// GearSpeeds.
    /// </summary>
    List<GDUIInput> gearTimesUI;

    float xOffsetForGears = -100.0f;
    /// <summary>
    /// Each row sits 100 units left of its anchor label and 40 units lower than the row before it.
    /// </summary>
    float yStep = 40.0f;
    #endregion

    #region Unity Methods
    private void Start()
    {
        base.Start();
        if (racerBase != null)
        {
            gravEngine = racerBase.GetComponent<GravRunnerEngine>();
        }
        // InputBoxes was collected in base.Start before any gear rows existed, so the gear rows
        // never take part in the label-to-field matching.
        UpdateFieldValues();

        if (GearSpeedsLabel != null)
        {
            speedLabelOrigin = GearSpeedsLabel.transform.localPosition;
        }

        if (gearTimesLabel != null)
        {
            timeLabelOrigin = gearTimesLabel.transform.localPosition;

        }
        gearSpeedsUI = new List<GDUIInput>();
        gearTimesUI = new List<GDUIInput>();

        // The gear count box starts at the current length of GearSpeeds.
        GearNumberInput.text = gravEngine.GearSpeeds.Length.ToString();
        UIEventListener.Get(GearNumberInput.gameObject).onSubmit += OnNumGearsChange;

        UpdateGearsGUI();
        // ConnectEvents runs after UpdateFieldValues so that refMember is already filled.
        ConnectEvents();
    }

    // NOTE: If there are performance issues, watch this method out
    private void Update()
    {
        base.Update();
        UpdateFieldValues();
        UpdateGearsGUI();
    }
    #endregion

    #region Private Methods

    protected override void UpdateFieldValues()
    {
        if (gravEngine != null)
        {
            // Only public fields are returned, and matching ignores case and label spaces as in
            // the other panels.
            List<FieldInfo> localList = new List<FieldInfo>(gravEngine.GetType().GetFields());

            foreach (GDUIInput input in InputBoxes)
            {
                // Replace the old MemberInfo list
                input.refMember = new List<MemberInfo>();

                // Remove the spaces in the label in order to get a direct match to the variable we need to write too
                string strInspectorField = input.labelElement.text.Replace(" ", String.Empty).ToLower();

                foreach (FieldInfo fieldInfo in localList)
                {
                    if (fieldInfo.Name.ToLower().Equals(strInspectorField))
                    {
                        if (!input.refMember.Contains(fieldInfo))
                        {
                            input.refMember.Add(fieldInfo);
                        }

                        if (!input.inputElement.selected)
                        {
                            // Remove any parenthesis before it touches the text [useful for Vector3 values so it's not in the form of (x, y, z)]
                            input.inputElement.text = fieldInfo.GetValue(gravEngine).ToString().Replace("(", String.Empty).Replace(")", String.Empty);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Public Methods

    private void UpdateGearsGUI()
    {
        // The gear count comes from GearSpeeds only; gearTimes is indexed with the same count
        // further down.
        int numGears = gravEngine.GearSpeeds.Length;

        // Destroy any unnecessary UI gear elements that we don't need anymore (possibly because the user decreased gears?)
        if (numGears < gearSpeedsUI.Count || numGears < gearTimesUI.Count)
        {
            // This removes the last row of each list once per surplus row; for example, 5 rows
            // with 3 gears runs twice.
            for (int i = gearSpeedsUI.Count - numGears; i != 0; --i)
            {
                NGUITools.Destroy(gearSpeedsUI[gearSpeedsUI.Count - 1].gameObject);
                NGUITools.Destroy(gearTimesUI[gearTimesUI.Count - 1].gameObject);

                UIEventListener.Get(gearSpeedsUI[gearSpeedsUI.Count - 1].inputElement.gameObject).onSubmit -= OnGearSpeedChange;
                gearSpeedsUI.RemoveAt(gearSpeedsUI.Count - 1);

                UIEventListener.Get(gearTimesUI[gearTimesUI.Count - 1].inputElement.gameObject).onSubmit -= OnGearTimeChange;
                gearTimesUI.RemoveAt(gearTimesUI.Count - 1);
            }
        }

        for (int i = 0; i < numGears; ++i)
        {
            // Add a new UI label+textbox if we need more visual elements
            if (i >= gearSpeedsUI.Count)
            {
                Vector3 addPos = speedLabelOrigin;
                addPos.x = speedLabelOrigin.x + xOffsetForGears;
                // Row i is placed at y = origin.y - 40 * (i + 1); for example, an anchor at (10,
                // 200) gives row 0 at (-90, 160) and row 2 at (-90, 80).
                addPos.y = addPos.y + (-yStep * (i + 1));
                GameObject guiHolder = NGUITools.AddChild(gameObject, GDGuiLabelInputPrefab);
                guiHolder.transform.localPosition = Vector3.zero;
                guiHolder.transform.localPosition = addPos;
                // The scale is set back to one after AddChild so the row keeps its prefab size
                // under this panel.
                guiHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                gearSpeedsUI.Add(guiHolder.GetComponent<GDUIInput>());
                UIEventListener.Get(gearSpeedsUI[i].inputElement.gameObject).onSubmit += OnGearSpeedChange;
            }
            if (gearSpeedsUI[i].labelElement != null)
            {
                // The label text is the 1-based gear number that OnGearSpeedChange and
                // OnGearTimeChange parse to find the array index.
                gearSpeedsUI[i].labelElement.text = (i + 1).ToString();
            }

            if (gearSpeedsUI[i].inputElement != null)
            {
                // Boxes the user is editing are not refreshed, so typed text survives until it is
                // submitted.
                if (!gearSpeedsUI[i].inputElement.selected)
                {
                    gearSpeedsUI[i].inputElement.text = gravEngine.GearSpeeds[i].ToString();
                }
            }

            // Same as above but for time tampering
            if (i >= gearTimesUI.Count)
            {
                Vector3 addPos = timeLabelOrigin;
                addPos.x = timeLabelOrigin.x + xOffsetForGears;
                addPos.y = addPos.y + (-yStep * (i + 1));
                GameObject guiHolder = NGUITools.AddChild(gameObject, GDGuiLabelInputPrefab);
                guiHolder.transform.localPosition = Vector3.zero;
                guiHolder.transform.localPosition = addPos;        // We probably don't need to apply a transform to get it into the right location, just copy the positions
                guiHolder.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); ;
                gearTimesUI.Add(guiHolder.GetComponent<GDUIInput>());

                UIEventListener.Get(gearTimesUI[i].inputElement.gameObject).onSubmit += OnGearTimeChange;

            }

            if (gearTimesUI[i].labelElement != null)
            {
                gearTimesUI[i].labelElement.text = (i + 1).ToString();
            }
            if (gearTimesUI[i].inputElement != null)
            {
                if (!gearTimesUI[i].inputElement.selected)
                {
                    gearTimesUI[i].inputElement.text = gravEngine.gearTimes[i].ToString();
                }
            }
        }
    }
    public void OnGearSpeedChange(GameObject go)
    {
        GameObject parentGO = go.transform.parent.gameObject;
        if (parentGO != null)
        {
            GDUIInput input = parentGO.GetComponent<GDUIInput>();
            if (input != null)
            {
                // For example, label "3" gives index 2. Out-of-range indexes are ignored by the
                // check that follows.
                int gearNum = int.Parse(input.labelElement.text) - 1;
                if ( gearNum > -1 && gearNum < gravEngine.GearSpeeds.Length)
                {
                    gravEngine.GearSpeeds[gearNum] = float.Parse(input.inputElement.text);
                    // The rows are refreshed first, and then SetupGears is called on the engine
                    // with the new speed in place.
                    UpdateGearsGUI();
                    gravEngine.SetupGears();
                }
                
            }
        }        
    }

    public void OnGearTimeChange(GameObject go)
    {
        GameObject parentGO = go.transform.parent.gameObject;
        if (parentGO != null)
        {
            GDUIInput input = parentGO.GetComponent<GDUIInput>();
            if (input != null)
            {
                // Times are matched by the same 1-based label, checked against the length of
                // gearTimes.
                int gearNum = int.Parse(input.labelElement.text) - 1;
                if (gearNum > -1 && gearNum < gravEngine.gearTimes.Length)
                {
                    gravEngine.gearTimes[gearNum] = float.Parse(input.inputElement.text);
                    UpdateGearsGUI();
                    gravEngine.SetupGears();
                }
            }
        }
    }

    public void OnNumGearsChange(GameObject go)
    {
        GameObject parentGO = go.transform.parent.gameObject;
        if (parentGO != null)
        {
            GDUIInput input = parentGO.GetComponent<GDUIInput>();
            if (input != null)
            {
                // Counts below one are rejected before any resize, so the arrays always keep at
                // least one gear.
                int numGears = int.Parse(input.inputElement.text);
                if (numGears < 1)
                {
                    return;
                }

                lock (gravEngine.GearSpeeds)
                {
                    // Array.Resize keeps the existing values and zero-fills new slots. When the
                    // count shrinks, the trailing entries are dropped.
                    Array.Resize(ref gravEngine.gearSpeeds, numGears);
                    // Only the last slot is checked; for example, resizing from 3 to 5 sets index
                    // 4 to 1.0, while index 3 stays 0.
                    if (gravEngine.GearSpeeds[numGears - 1] == 0.0f)
                    {
                        gravEngine.GearSpeeds[numGears - 1] = 1.0f;
                    }
                }
                lock (gravEngine.gearTimes)
                {
                    // gearTimes is resized to the same count so that both arrays stay the same
                    // length.
                    Array.Resize(ref gravEngine.gearTimes, numGears);
                    if (gravEngine.gearTimes[numGears - 1] == 0.0f)
                    {
                        gravEngine.gearTimes[numGears - 1] = 1.0f;
                    }
                }

                // Rows are added or destroyed to match the new count before SetupGears runs.
                UpdateGearsGUI();
                gravEngine.SetupGears();
            } 
        }
    }

    /// <summary>
    ///  Using our connected UIInputs, we get member information then update our data with the value
    /// contained in our member
    /// </summary>
    public override void OnSubmit(GameObject go)
    {
        GameObject parentGO = go.transform.parent.gameObject;
        if (parentGO != null)
        {
            GDUIInput input = parentGO.GetComponent<GDUIInput>();
            if (input != null)
            {
                // The first matched field of the submitting box's GDUIInput is the target.
                FieldInfo fieldInfo = input.refMember[0] as FieldInfo;

                // The type is chosen by its short name; fields other than Single, Int32 and
                // Vector3 are left unchanged.
                if (fieldInfo.FieldType.Name == "Single")
                {
                    Single val = Single.Parse(input.inputElement.text);
                    fieldInfo.SetValue(gravEngine, val);
                }
                else if (fieldInfo.FieldType.Name == "Int32")
                {
                    int val = int.Parse(input.inputElement.text);
                    fieldInfo.SetValue(gravEngine, val);
                }
                else if (fieldInfo.FieldType.Name == "Vector3")
                {
                    Single xVal;
                    Single yVal;
                    Single zVal = 0.0f;
                    string[] vector3Values = input.inputElement.text.Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

                    if (vector3Values.Length != 3)
                    {
                        DebugLog.Warn("GravEngineGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                    }
                    xVal = Single.Parse(vector3Values[0]);
                    yVal = Single.Parse(vector3Values[1]);
                    zVal = Single.Parse(vector3Values[2]);
                    fieldInfo.SetValue(gravEngine, new Vector3(xVal, yVal, zVal));
                }
            }
        }        
    } // End OnSubmit

    public override void OnCheckBoxClick(GameObject go)
    {
    
    }
    #endregion

}
