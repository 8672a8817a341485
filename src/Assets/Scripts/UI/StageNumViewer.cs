/*
 * Shows the stage number taken from the parent's name after "stage", e.g. "stage12" gives "12";
 * Show and Hide toggle the text.
 */
using UnityEngine;

public class StageNumViewer : MonoBehaviour {
	
	wlText obj;
	
	// Use this for initialization
	void Start () {
		if(transform.parent == null)
		{
			return;
		}
		
		obj = GetComponent<wlText>();
		
		obj.text = transform.parent.name.Substring("stage".Length);
	}
	
	public void Show(){
		obj.gameObject.SetActive(true);
	}
	
	public void Hide(){
		obj.gameObject.SetActive(false);
	}
}
