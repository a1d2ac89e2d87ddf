/*
 * On Awake, gives this object's Renderer or UI Graphic its own material copy, so changes to it
 * don't reach other objects sharing the material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SpriteShadersUltimate
{
	public class ShaderInstancer: MonoBehaviour
	{
		void Awake()
		{
			var mr = GetComponent<Renderer>();
			if(mr != null) mr.material = mr.material;
			else
			{
				var image = GetComponent<Graphic>();
				if(image.material != null) image.material = Instantiate(image.material);
			}
		}
	}
}
