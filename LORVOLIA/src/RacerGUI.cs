/*
 * Debug overlay that switches between four groups of tuning panels using the numeric keypad. OnGUI
 * draws the key help every frame and Update polls the keys. Each group key first hides all ten
 * panels, then flips that group's flag and passes it to the group's panels.
 */
using UnityEngine;

public class RacerGUI : MonoBehaviour {

   #region Gravity
 
   /// <summary>
   /// All ten panel references must be assigned in the Inspector, because ResetGUIDisplay uses each
   /// one without a null check.
   /// </summary>
   public GravMechanicsGUI gravMechanicsGUI;
   
   public GravRepulsorsGUI gravRepulsorsGUI;
   
   // GravEngine
   public GravEngineGUI gravEngineGUI;

   #endregion Gravity

   public RigidBodyGUI rigidBodyGUI;
   #region Mechanics

   public DashMechanicsGUI dashMechanicsGUI;

   public AeroDynamicsGUI aeroDynamicsGUI;

   public ShieldGUI shieldGUI;

   public ArmorGUI armorGUI;

   public BoosterGUI boosterGUI;

   public CoolingSystemGUI coolerGUI;

   #endregion
   
   #region Private members
   
   /// <summary>
   /// One toggle per keypad group. Each flips only on its own key and is never cleared by the other
   /// keys or by KeypadMinus.
   /// </summary>
   private bool pressed1;
   
   private bool pressed2;
   
   private bool pressed3;

   private bool pressed4;

   #endregion 
   #region Awake()
   
   public RacerGUI()
   {
      
   }

   
   private void Start()
   {
      
      pressed1 = false;
      pressed2 = false;
      pressed3 = false;
      pressed4 = false;
      ResetGUIDisplay();
   }

   private void OnGUI() {
      
      // Rows sit 20 pixels apart, from 100 up to 20 pixels above the bottom edge, starting 400
      // pixels left of centre. On a 1920-wide screen, x is 560.
      GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height - 100, 400, 20), "KeyPad -: HideGUI");
      GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height - 80, 400, 20), "Keypad 1: Show GravMechanics/Repulsors");
      GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height - 60, 400, 20), "Keypad 2: Show GravEngine/DashMechanics");
      GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height - 40, 400, 20), "Keypad 3: Show Rigidbody/Aerodynamics/Armor");
      GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height - 20, 400, 20), "Keypad 4: Show Booster/Shield/CoolingSystem");
      
   }

   // Update is called once per frame
   private void Update () {

      CheckForGUIMenuDisplay();
   }

   #endregion
   
   #region Event Functions


   /// <summary>
   /// Deactivates every panel and its children. Because it runs in Start, every panel begins
   /// hidden.
   /// </summary>
   private void ResetGUIDisplay() {
      gravEngineGUI.gameObject.SetActiveRecursively(false);
      rigidBodyGUI.gameObject.SetActiveRecursively(false);
      gravMechanicsGUI.gameObject.SetActiveRecursively(false);
      gravRepulsorsGUI.gameObject.SetActiveRecursively(false);
      dashMechanicsGUI.gameObject.SetActiveRecursively(false);
      aeroDynamicsGUI.gameObject.SetActiveRecursively(false);
      shieldGUI.gameObject.SetActiveRecursively(false);
      armorGUI.gameObject.SetActiveRecursively(false);
      boosterGUI.gameObject.SetActiveRecursively(false);
      coolerGUI.gameObject.SetActiveRecursively(false);
   }


   
   private void CheckForGUIMenuDisplay() {
      // GetKeyUp fires once per release, so holding a key does not toggle repeatedly.
      if(Input.GetKeyUp(KeyCode.KeypadMinus))
      {
         ResetGUIDisplay();
      }
      
      // Show gravMechanics, gravRepulsors
      if(Input.GetKeyUp(KeyCode.Keypad1))
      {
         ResetGUIDisplay();
         
         // Because the flag persists, a key's second press hides its group even if another group
         // was shown in between. Press 1 to show group one, then press 2, which hides it and shows
         // group two; pressing 1 again sets pressed1 to false, and nothing is shown.
         pressed1 = !pressed1;
         gravMechanicsGUI.SetVisibility(pressed1);
         gravRepulsorsGUI.SetVisibility(pressed1);
         
      }
      
      // Show GravEngine, DashMechanics
      if(Input.GetKeyUp(KeyCode.Keypad2))
      {
         ResetGUIDisplay();
         
         pressed2 = !pressed2;
         gravEngineGUI.SetVisibility(pressed2);
         dashMechanicsGUI.SetVisibility(pressed2);
      }
      
      // Show Rigidbody, Aerodynamics, Armor
      if(Input.GetKeyUp(KeyCode.Keypad3))
      {
         ResetGUIDisplay();
         
         pressed3 = !pressed3;
         rigidBodyGUI.SetVisibility(pressed3);
         aeroDynamicsGUI.SetVisibility(pressed3);
         armorGUI.SetVisibility(pressed3);
      }
      
      // Show Booster/Cooler/Shield...
      if(Input.GetKeyUp(KeyCode.Keypad4))
      {
         ResetGUIDisplay();
         
         pressed4 = !pressed4;
         boosterGUI.SetVisibility(pressed4);
         coolerGUI.SetVisibility(pressed4);
         shieldGUI.SetVisibility(pressed4);
      }
   }


   #endregion Event Functions
}
