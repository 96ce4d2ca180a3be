/*
 * Gets and sets the alpha of this object's renderer material. It reads 1 and ignores writes when
 * there is no renderer.
 */
using UnityEngine;

public class AnimateAlpha : MonoBehaviour {
	
	private Material mMat;
	
	void Awake() {
		if( this.renderer )
		{
			mMat = this.renderer.material;
		}
	}
	
	public float Alpha {
		get
		{
			if( mMat != null )
				return mMat.color.a;
			else return 1f;
		}
		set
		{
			if( mMat != null )
			{
				Color color = mMat.color;
				color.a = value;
				mMat.color = color;
			}
		}
	}
}
