/*
 * Swaps this object's movie texture path for a low-resolution variant on devices with little
 * graphics memory and few cores.
 */
using UnityEngine;

public class LowResMovieController : MonoBehaviour 
{
	private const string LOW_RES_SUFFIX = "_lowres";
	
	//=====================================================================================
	// MonoBehaviour Functions

	void Awake()
	{
		if(ShouldUseLowResMovie())
		{
			MMT.MobileMovieTexture movieTexture = GetComponent<MMT.MobileMovieTexture>();
			int dotIdx = movieTexture.Path.LastIndexOf('.');
			// Inserts the suffix before the last dot, so "intro.mp4" becomes "intro_lowres.mp4";
			// the path needs a dot.
			movieTexture.Path = movieTexture.Path.Insert( dotIdx, LOW_RES_SUFFIX );
		}
	}

	//=====================================================================================
	// Other Functions
	
	private bool ShouldUseLowResMovie()
	{
		// Both limits must hold: at most 256 MB video memory and two cores.
		return SystemInfo.graphicsMemorySize <= 256 && SystemInfo.processorCount <= 2;
	}	
}
