/*
 * OnFinish destroys the whole GameObject carrying this component, not just the component.
 */
using UnityEngine;

public class UIFloatTxt : MonoBehaviour {

	public void OnFinish () {
		
		Object.DestroyObject(this.gameObject);
	}
	
}
