/*
 * Edits the public fields of the racer's shield component through labelled text boxes. Start looks
 * up the component on racerBase, fills the boxes and connects events. Update refreshes the boxes
 * each frame unless they are focused, and OnSubmit writes a box's text back into the field its
 * label matched.
 */
using System.Collections.Generic;
using System.Reflection;
using QRCModuleInterface.Racer;
using UnityEngine;
using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog;

public class ShieldGUI : AbstractGDGui {

   /// <summary>
   /// Held through the IRacerShield interface but found as an ARacerShield component. Reflection
   /// uses the runtime type, so the fields of the concrete shield class are listed.
   /// </summary>
   private IRacerShield shield;
   

   #region Awake()

   public ShieldGUI()
   {

   }

   private void Start()
   {
      base.Start();

      if(racerBase!=null)
      {
         shield = racerBase.GetComponent<ARacerShield>();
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
      if(shield!=null)
      {
         List<FieldInfo> fields = new List<FieldInfo>(shield.GetType().GetFields());
         
         foreach(GDUIInput input in InputBoxes)
         {
            // Bindings are rebuilt every frame. A label matches a field name case-insensitively,
            // with spaces removed.
            input.refMember = new List<MemberInfo>();
            
            string lookingFor = input.labelElement.text.Replace(" ",string.Empty).ToLower();
            foreach(FieldInfo f in fields)
            {
               if(f.Name.ToLower().Equals(lookingFor))
               {
                  if(!input.refMember.Contains(f))
                     input.refMember.Add(f);
                  
                  // A Vector3 field shows as "1.0, 2.0, 3.0" once the parentheses are stripped,
                  // which is the form OnSubmit parses back.
                  if(input.inputElement.selected==false)
                     input.inputElement.text = f.GetValue(shield).ToString().Replace("(",string.Empty).Replace(")",string.Empty);
               }
            }
         }

      }
   }
   #endregion

   #region Events

   public override void OnSubmit(GameObject go)
   {
      // The submitting control is a child of the GDUIInput object.
      GameObject parent = go.transform.parent.gameObject;
      if(parent!=null)
      {
         GDUIInput input = parent.GetComponent<GDUIInput>();
         
         if(input!=null)
         {
            // The first bound field decides how the text is parsed. Types other than float and
            // Vector3 are left unchanged.
            FieldInfo memberAsField = input.refMember[0] as FieldInfo;
            
            if(memberAsField.FieldType.Name=="Single")
            {
               
               float val = float.Parse(input.inputElement.text);
               memberAsField.SetValue(shield,val);
            }
            else if(memberAsField.FieldType.Name=="Vector3")
            {
               float x=0.0f,y=0.0f,z=0f;
               
               // Splits on commas into x, y and z. float.Parse tolerates the spaces after the
               // commas.
               string[] tokens = input.inputElement.text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');
               
               if(tokens.Length!=3)
               {
                  DebugLog.DebugLog.Warn("ShieldGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
               }
               
               x = float.Parse(tokens[0]);
               y = float.Parse(tokens[1]);
               z = float.Parse(tokens[2]);
               
               
               memberAsField.SetValue(shield,new Vector3(x,y,z)); 
               
            }
         }
      }
   }
   

   /// <summary>
   /// The shield panel has no Boolean handling, so checkbox clicks do nothing here.
   /// </summary>
   public override void OnCheckBoxClick(GameObject go)
   {
   }

   #endregion Events
}
