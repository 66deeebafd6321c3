/*
 * Shows one randomly chosen sprite from the textures array on this object's UI Image when the
 * object starts.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
	public class BackgroundTexture : MonoBehaviour {

	public Sprite[] textures;

	public BackgroundTexture ()
	{
		textures = new Sprite[ 15 ];
	}

	public virtual void Start (){
		SetRandomSprite();
	}
	
	public virtual void SetRandomSprite (){
		// Random.Range with ints excludes the upper bound, so any of the 15 slots can be picked.
		var index = Random.Range ( 0, textures.Length );
		(gameObject.GetComponent(typeof(Image)) as Image).sprite = textures[index];
	}
}
