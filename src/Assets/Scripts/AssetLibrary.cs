/*
 * Exposes textures, a GUI skin and two fonts as inspector-editable component fields.
 */
using UnityEngine;


public class AssetLibrary : MonoBehaviour
{

 	public Texture2D helpButtonTexture;
 	public Texture2D wujiMenuLogoTexture;
	public GUISkin linkStyleButtonSkin;
	
	
	public Font japaneseFont;
	public Font europeanFont;
}
