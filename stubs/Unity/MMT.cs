// Stand-in for the mobile movie-texture plug-in: it holds the movie's path and plays nothing.
using UnityEngine;

namespace MMT
{
	public class MobileMovieTexture : MonoBehaviour
	{
		public string Path { get; set; }
	}
}
