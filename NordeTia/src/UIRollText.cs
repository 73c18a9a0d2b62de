/*
 * Scrolls the child named txt leftward across the object's sprite like a ticker, and removes the
 * whole GameObject after rollnum passes. ReSet, called from Start, measures the label and the
 * first child UISprite and starts the text at their summed width minus 10; Update then moves it
 * left each frame until the absolute x reaches that sum, which ends one pass.
 */
using UnityEngine;

public class UIRollText : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ReSet();
	}
	    public int rollnum;
        private int txt_wight;
        private int sprite_widget;
        private GameObject gobjRollTxt;
        public float speed = 1.0f;
        public float time = 1.0f;
        

        // Update is called once per frame
        void Update()
        {
            if (gobjRollTxt != null)
            {
                float posx = Mathf.Abs(gobjRollTxt.transform.localPosition.x);
                if (posx < (sprite_widget + txt_wight))
                {
                    // The step is per frame and not scaled by frame time. With speed 1, time 1, a
                    // 200-wide sprite and 300-wide text, one pass runs from x 490 to -500, about
                    // 990 frames.
                    float posdx = gobjRollTxt.transform.localPosition.x - speed * time;
                    gobjRollTxt.transform.localPosition = new Vector3(posdx, gobjRollTxt.transform.localPosition.y, 0);
                }
                else
                {
                    rollnum--;
                    gobjRollTxt.transform.localPosition = new Vector3(sprite_widget + txt_wight - 10, gobjRollTxt.transform.localPosition.y, 0);
                    // rollnum is decremented before the check, so a starting value of 0 still lets
                    // one pass run.
                    if (rollnum <= 0)
                    {
                        DestroyObject(this.gameObject);
                    }
                }
            }
        }

        public void ReSet()
        {
            gobjRollTxt =GTools.GetGameObjectInChildByPathSimple(this.transform.gameObject, "txt");
            UILabel ltxt = gobjRollTxt.GetComponent<UILabel>();
            if (ltxt != null)
            {
                txt_wight = ltxt.width;
            }
            UISprite lsprite = this.gameObject.GetComponentInChildren<UISprite>();
            if (lsprite != null)
            {
                sprite_widget = lsprite.width;
            }
            gobjRollTxt.transform.localPosition = new Vector3(sprite_widget + txt_wight - 10, gobjRollTxt.transform.localPosition.y, 0);
        }
	
}
