using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Panel {
    public enum Type {
        Loading,
        HUD,
        Splash
    }
    public Type type;
    public UIPanel uiPanel;
}

/// <summary>
/// Builds a panel list from child UIPanels by name and shows one type at a time.
/// </summary>
public class MenuManager : MonoBehaviour {
	
	public static MenuManager Instance {get; private set;}
	Panel currentPanel;
	
	//list
	public List<Panel> panels;
	
	//objects in a list to be set active or inactive for the user
	public List<GameObject> mobileOnly;
		
	//awake function
	void Awake() {
		Instance = this;
		GetPanels();
	}//end function
	
	void GetPanels() {
        // Panels are added grouped in enum order: Loading, HUD, Splash.
        Array arr = Enum.GetValues(typeof(Panel.Type)); // Value might be 0,1,2
        UIPanel[] childPanels = gameObject.GetComponentsInChildren<UIPanel>();
        panels = new List<Panel>();

        foreach(Panel.Type enumValue in arr) // enumValue will be 0,1,2
        {
            foreach(UIPanel UI in childPanels) {
                // A substring match means one UIPanel whose name holds several type names is added
                // once per type, and several panels can share a type.
                if (UI.name.Contains(enumValue.ToString())) { //uses the contains function in case there is more than one UI panel with the same name
                    Panel panel = new Panel();
                    panel.type = enumValue;
                    panel.uiPanel = UI;
                    panels.Add(panel);
                }
            }
        }
	}//end function

    /// <summary>
    /// Every panel of the given type is activated and all others hidden; currentPanel ends as the
    /// last match.
    /// </summary>
    public void SetPanel(Panel.Type type) {
        foreach(Panel panel in panels) {
            if (panel.type == type) {
                NGUITools.SetActive(panel.uiPanel.gameObject, true);
                currentPanel = panel;
            } else {
                NGUITools.SetActive(panel.uiPanel.gameObject, false);
            }
        }
	}
}//end class
