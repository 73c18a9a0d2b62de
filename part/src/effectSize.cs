/*
 * When @bool is set, Start loads all prefabs under Mt/CardModel/new. For the first makemax of them
 * it makes a copy, scales the copy's particles through xiugai, passes it to save_prefab and
 * destroys it. xiugai multiplies sizes and speeds by suofang and divides emission rate by it, so
 * with 0.6 a size of 1 becomes 0.6 and a rate of 30 becomes 50.
 */
using UnityEngine;

[System.Serializable]
public class effectSize : MonoBehaviour
{
	
	public ParticleSystem[] PartiSys;
	
	public float suofang = 0.6f;
	
	public bool @bool;
	
	public ParticleEmitter[] EllipPEs;
	
	public GameObject[] effect_obj;
	
	public string lujing = "Mt/CardModel/new";
	
	public UnityScript.Lang.Array new_ = new UnityScript.Lang.Array();
	
	public int makemax;
	
	public void Start() {
		GameObject GamePrefab = null;
		if (@bool) {
			new_ = Resources.LoadAll("Mt/CardModel/new");
			effect_obj = (GameObject[])new_.ToBuiltin(typeof(GameObject));
			// makemax must not exceed the number of loaded prefabs, or the index runs past the
			// array.
			for (int i = 0; i < makemax; i++) {
				GamePrefab = Instantiate(effect_obj[i]) as GameObject;
				xiugai(GamePrefab);
				save_prefab(GamePrefab, effect_obj[i].name);
				print("修改编号:" + i);
				Destroy(GamePrefab);
			}
		}
	}
	
	public void Update() {
	}
	
	public void xiugai(GameObject game) {
		
		new_ = game.GetComponentsInChildren(typeof(ParticleSystem));
		PartiSys = (ParticleSystem[])new_.ToBuiltin(typeof(ParticleSystem));
		new_ = game.GetComponentsInChildren(typeof(ParticleEmitter));
		EllipPEs = (ParticleEmitter[])new_.ToBuiltin(typeof(ParticleEmitter));
		for (int j = 0; j < PartiSys.Length; j++) {
			PartiSys[j].startSpeed *= suofang;
			PartiSys[j].startSize *= suofang;
			PartiSys[j].emissionRate /= suofang;
		}
		for (int k = 0; k < EllipPEs.Length; k++) {
			EllipPEs[k].minSize *= suofang;
			EllipPEs[k].maxSize *= suofang;
			EllipPEs[k].worldVelocity *= suofang;
			EllipPEs[k].localVelocity *= suofang;
			EllipPEs[k].rndVelocity *= suofang;
		}
	}
	
	public void save_prefab(GameObject privew_obj, string name) {
	}
	
	public void Main() {
	}

}
