/*
 * Holds a tint colour and, when ChangeAlphaRecursively is given a root, applies it depth-first to
 * every UIButton and SpriteText on all descendants; the root itself is not tinted.
 */
using UnityEngine;

public class SetAlpha : TorriMexBehaviour {

	public Color color = Color.white;


	protected override void Awake()
	{
		base.Awake();
	}

	public void ChangeAlphaRecursively(Transform _transform)
	{
		foreach(Transform child in _transform)
		{
			UIButton button = child.GetComponent<UIButton>();
			if(button != null)
			{
				button.SetColor(color);
			}
			SpriteText textSprite = child.GetComponent<SpriteText>();
			if(textSprite != null)
			{
				textSprite.SetColor(color);
			}
		
			ChangeAlphaRecursively(child);
		}
	}


	
	protected override void Start(){
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}

	
}
