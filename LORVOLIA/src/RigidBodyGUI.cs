/*
 * Binds text boxes to the public properties of the racer's Rigidbody by matching each label
 * against property names. Start reads the rigidbody from racerBase's GameObject, fills the boxes
 * and connects events, and OnSubmit parses a box back into its property. Unlike the field-based
 * panels, values are read and written through PropertyInfo with a null index argument.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog;

public class RigidBodyGUI : AbstractGDGui {

   /// <summary>
   /// Null without racerBase, or when its GameObject has no Rigidbody, in which case the refresh
   /// does nothing.
   /// </summary>
   private Rigidbody racerRigidbody;
   

   #region Awake()

   public RigidBodyGUI()
   {

   }

   private void Start()
   {
      base.Start();
      
      if(racerBase!=null)
      {
         racerRigidbody = racerBase.gameObject.rigidbody;
      }
      
      UpdateFieldValues();
      ConnectEvents();
   }
   #endregion  
   private void Update()
   {
      base.Update();
   }
   #region Event Functions

   protected override void UpdateFieldValues()
   {
      if(racerRigidbody!=null)
      {
         // Uses properties rather than fields, because Rigidbody exposes its settings as
         // properties. For example, the label "Angular Drag" becomes "angulardrag" and matches
         // angularDrag.
         List<PropertyInfo> fields = new List<PropertyInfo>(racerRigidbody.GetType().GetProperties());

         foreach(GDUIInput input in InputBoxes)
         {
            input.refMember = new List<MemberInfo>();
           
            string lookingFor = input.labelElement.text.Replace(" ",string.Empty).ToLower();
            foreach(PropertyInfo f in fields)
            {
               if(f.Name.ToLower().Equals(lookingFor))
               {
                  if(!input.refMember.Contains(f))
                     input.refMember.Add(f);

                  // Left alone while focused, so the user's typing is not overwritten. The null
                  // argument reads the property without an index.
                  if(input.inputElement.selected==false)
                     input.inputElement.text = f.GetValue(racerRigidbody,null).ToString().Replace("(",string.Empty).Replace(")",string.Empty);
               }
            }
         }
      }
   }

   #endregion

   #region Node Invokable Functions (Events)
   
   public override void OnSubmit(GameObject go)
   {
      GameObject parent = go.transform.parent.gameObject;
      if(parent!=null)
      {
         GDUIInput input = parent.GetComponent<GDUIInput>();

         if(input!=null)
         {
            // Only the first bound property is used, and only float (Single) and Vector3 types are
            // handled.
            PropertyInfo memberAsProperty = input.refMember[0] as PropertyInfo;
            
            if(memberAsProperty.PropertyType.Name=="Single")
            {
               
               float val = float.Parse(input.inputElement.text);
               memberAsProperty.SetValue(racerRigidbody,val,null);
            }
            else if(memberAsProperty.PropertyType.Name=="Vector3")
            {
               float x=0.0f,y=0.0f,z=0f;
               
               // Parses the "1.0, 2.0, 3.0" form shown by the refresh into three floats.
               string[] tokens = input.inputElement.text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');

               if(tokens.Length!=3)
               {
                  DebugLog.DebugLog.Warn("GravMechanicsGUI::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
               }
               
               x = float.Parse(tokens[0]);
               y = float.Parse(tokens[1]);
               z = float.Parse(tokens[2]);
               
               
               memberAsProperty.SetValue(racerRigidbody,new Vector3(x,y,z),null);
               
            }
               
         }
      }
   
   }

   public override void OnCheckBoxClick(GameObject go)
   {
   }

   
   #endregion Events
}
