/*
 * Exposes the public fields of the racer's AGravitationMechanics component as editable text boxes.
 * Start finds the component on racerBase, fills the boxes once and then calls ConnectEvents, and
 * Update refills them every frame. Each box is bound to a field by matching its label to the field
 * name, and OnSubmit parses the box text back into that field.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog;

public class GravMechanicsGUI : AbstractGDGui {

   /// <summary>
   /// Null when racerBase is missing or has no such component, in which case UpdateFieldValues does
   /// nothing.
   /// </summary>
   private AGravitationMechanics gravMechanics;
   #region Awake()

   public GravMechanicsGUI()
   {

   }

   private void Start()
   {
      base.Start();

      if(racerBase != null)
      {
         gravMechanics = racerBase.GetComponent<AGravitationMechanics>();
      }
      
      UpdateFieldValues();
      ConnectEvents();
   }
   #endregion  
   private void Update()
   {
      UpdateFieldValues();
   }
   #region Event Functions

   protected override void UpdateFieldValues()
   {
      if(gravMechanics!=null)
      {
         List<FieldInfo> fields = new List<FieldInfo>(gravMechanics.GetType().GetFields());

         foreach(GDUIInput input in InputBoxes)
         {
            // The binding list is rebuilt from scratch on every refresh rather than kept between
            // frames.
            input.refMember = new List<MemberInfo>();
           
            // A label of "Hover Height" becomes "hoverheight" and matches a field named
            // hoverHeight or HoverHeight, because both sides are lowercased.
            string lookingFor = input.labelElement.text.Replace(" ",string.Empty).ToLower();
            foreach(FieldInfo f in fields)
            {
               if(f.Name.ToLower().Equals(lookingFor))
               {
                  if(!input.refMember.Contains(f))
                     input.refMember.Add(f);

                  // Skipped while the box has focus, so the per-frame refresh does not overwrite
                  // what the user is typing. A Vector3 shows as e.g. "1.0, 2.0, 3.0" once the
                  // parentheses are stripped.
                  if(input.inputElement.selected==false)
                     input.inputElement.text = f.GetValue(gravMechanics).ToString().Replace("(",string.Empty).Replace(")",string.Empty);
               }
            }
         }
      }
   }


   #endregion

   #region Events

   public override void OnSubmit(GameObject go)
   {
      // The event comes from a child of the GDUIInput object, so the input is looked up on the
      // parent.
      GameObject parent = go.transform.parent.gameObject;
      if(parent!=null)
      {
         GDUIInput input = parent.GetComponent<GDUIInput>();

         if(input!=null)
         {
            // Only the first bound field is used. The dispatch below compares type names, where
            // Single is float, and leaves any other type unchanged.
            FieldInfo memberAsField = input.refMember[0] as FieldInfo;
            
            if(memberAsField.FieldType.Name=="Single")
            {
               float val = float.Parse(input.inputElement.text);
               memberAsField.SetValue(gravMechanics,val);
            }
            else if(memberAsField.FieldType.Name=="Vector3")
            {
               float x=0.0f,y=0.0f,z=0f;
               
               // Reverses the display format: "1.0, 2.0, 3.0" splits into three tokens, and
               // float.Parse accepts the leading spaces.
               string[] tokens = input.inputElement.text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');

               if(tokens.Length!=3)
               {
                  DebugLog.DebugLog.Warn("GravMechanicsGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
               }
               
               x = float.Parse(tokens[0]);
               y = float.Parse(tokens[1]);
               z = float.Parse(tokens[2]);
               
               
               memberAsField.SetValue(gravMechanics,new Vector3(x,y,z)); 
               
            }
         }
      }
   }
   

public override void OnCheckBoxClick(GameObject go)
   {
   }

   #endregion Events
}
