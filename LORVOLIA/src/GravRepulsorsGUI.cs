/*
 * Lets one panel edit every GravRepulsor of the racer's AGravitationMechanics at once. Start
 * copies the repulsor list, fills the boxes and connects events, and Update refreshes them every
 * frame. Each box's label is matched against the fields of each repulsor in turn, so its
 * bound-member list ends up with one entry per repulsor, in list order. Submitting a box or
 * clicking its checkbox writes the same value into every repulsor, pairing refMember[i] with
 * Repulsors[i].
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog;

public class GravRepulsorsGUI : AbstractGDGui {
   /// <summary>
   /// A copy taken in Start, so repulsors added to the component later are neither shown nor
   /// edited. It stays null without racerBase, which makes the refresh a no-op.
   /// </summary>
   List<GravRepulsor> Repulsors;
   #region Awake()

   public GravRepulsorsGUI()
   {

   }

   private void Start()
   {
      base.Start();

      if(racerBase!=null)
      {
         Repulsors = new List<GravRepulsor>(racerBase.GetComponent<AGravitationMechanics>().Repulsors);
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
      if(Repulsors != null) {
         // All binding lists are cleared once before the repulsor loop, because each repulsor
         // appends to them rather than replacing them.
         foreach(GDUIInput input in InputBoxes)
         {
            input.refMember = new List<MemberInfo>();
         }

         foreach(GravRepulsor repulsor in Repulsors)
         {
            // Fields are read from each repulsor's runtime type.
            List<FieldInfo> fields = new List<FieldInfo>(repulsor.GetType().GetFields());

            if(fields != null) {
               foreach(GDUIInput input in InputBoxes)
               {
                  if(input.refMember==null)
                  {
                     input.refMember = new List<MemberInfo>();
                  }
           
                  string lookingFor = input.labelElement.text.Replace(" ",string.Empty).ToLower();
                  foreach(FieldInfo f in fields)
                  {
                     if(f.Name.ToLower().Equals(lookingFor))
                     {
                    
                        // Appended without a duplicate check. With two repulsors a box gets two
                        // entries, index 0 for the first and index 1 for the second, and the
                        // submit and checkbox handlers rely on that order.
                        input.refMember.Add(f);

                        // Each repulsor overwrites the displayed value in turn, so the box and
                        // checkbox end up showing the last repulsor's value.
                        if(f.FieldType.Name=="Boolean")
                        {
                           input.checkElement.isChecked= bool.Parse(f.GetValue(repulsor).ToString());
                        }
                        else if(f.FieldType.Name=="PIDController")
                        {
                           // The PID field is shown as its three gains, read through repulsor.PID.
                           // The "R" round-trip format keeps every digit, so resubmitting the text
                           // does not lose precision.
                           Vector3 val = new Vector3(repulsor.PID.pFactor,repulsor.PID.iFactor,repulsor.PID.dFactor);
                           if(input.inputElement.selected==false)
                              input.inputElement.text = val.x.ToString("R") + ", " + val.y.ToString("R") + ", " + val.z.ToString("R");
                        }
                        else if(input.inputElement.selected==false)
                           input.inputElement.text = f.GetValue(repulsor).ToString().Replace("(",string.Empty).Replace(")",string.Empty);

                     }
                  }
               }
            }
         }
      }
   }
   
   #endregion
   
   #region Events

   
   public override void OnSubmit(GameObject go)
   {
      GameObject parent = go.transform.parent.gameObject;
      if(parent!=null)
      {
         GDUIInput input = parent.GetComponent<GDUIInput>();
         
         if(input!=null)
         {
            // Index i walks the repulsors and the bound fields together, so refMember must hold at
            // least Repulsors.Count entries.
            for(int i=0; i<Repulsors.Count; i++)
            {
               FieldInfo memberAsField = input.refMember[i] as FieldInfo;
               
               if(memberAsField.FieldType.Name=="Single")
               {
                  float val = float.Parse(input.inputElement.text);
                  memberAsField.SetValue(Repulsors[i],val);
               }
               else if(memberAsField.FieldType.Name=="Vector3")
               {
                  float x=0.0f,y=0.0f,z=0f;
                  
                  // The same text is parsed again for each repulsor. "1.0, 2.0, 3.0" gives three
                  // tokens.
                  string[] tokens = input.inputElement.text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');
                  
                  if(tokens.Length!=3)
                  {
                     DebugLog.DebugLog.Warn("GravMechanics::OnSubmit() - There is a suspicious number of splits on the vector3 parse!");
                  }
                  
                  x = float.Parse(tokens[0]);
                  y = float.Parse(tokens[1]);
                  z = float.Parse(tokens[2]);
                  
                  
                  memberAsField.SetValue(Repulsors[i],new Vector3(x,y,z)); 
                  
               }
               else if(memberAsField.FieldType.Name=="PIDController")
               {
                  // Expects "p, i, d", the format the refresh writes. The gains are set through
                  // the PID object rather than through the field.
                  string[] tokens = input.inputElement.text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');
                  
                  if(tokens.Length!=3)
                  {
                     DebugLog.DebugLog.Warn("GravMechanics::OnSubmit() - There is a suspicious number of splits on the PID parse!");
                  }

                  Repulsors[i].PID.pFactor = float.Parse(tokens[0]);
                  Repulsors[i].PID.iFactor = float.Parse(tokens[1]);
                  Repulsors[i].PID.dFactor = float.Parse(tokens[2]);
               }
               else if(memberAsField.FieldType.Name=="Boolean")
               {
                  // Boolean fields take the checkbox state, not the text.
                  bool val = input.checkElement.isChecked;
                  memberAsField.SetValue(Repulsors[i], val);
               }
            }

         }
      }
   }
   

   /// <summary>
   /// Writes only Boolean fields, copying the checkbox state into every repulsor as soon as the box
   /// is clicked.
   /// </summary>
   public override void OnCheckBoxClick(GameObject go)
   {
      GameObject parent = go.transform.parent.gameObject;
      if(parent!=null)
      {
         GDUIInput input = parent.GetComponent<GDUIInput>();
         
         if(input!=null)
         {
            for(int i=0; i<Repulsors.Count; i++)
            {
               FieldInfo memberAsField = input.refMember[i] as FieldInfo;
               
               if(memberAsField.FieldType.Name=="Boolean")
               {
                  bool val = input.checkElement.isChecked;
                  memberAsField.SetValue(Repulsors[i], val);
               }
            }
         }
      }
   }

   #endregion Events
}
