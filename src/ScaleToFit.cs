/*
 * Enlarges the object once, on Awake, by how far the screen's width-to-height ratio exceeds 2:3 in
 * portrait or 3:2 in landscape; narrower screens and other orientation values keep scale 1.
 */
using UnityEngine;

public class ScaleToFit : TorriMexBehaviour {

	Transform myTransform;

	protected override void Start(){
		base.Start();
	}
	
	protected override void Awake()
	{
		base.Awake();
		myTransform = transform;

		float smallScale = 1f;

		if(Screen.orientation == ScreenOrientation.Portrait)
		{
			float thresholdScale = 0.666666667f;
			var scale = (float)Screen.width / (float)Screen.height;

			if(scale>thresholdScale)
			{
				// A 1080x1440 portrait screen has ratio 0.75, giving 0.75 / 0.6667 = 1.125.
				smallScale = scale/thresholdScale;
			}
		}

		if(Screen.orientation == ScreenOrientation.Landscape)
		{
			float thresholdScale = 1.5f;
			var scale = (float)Screen.width / (float)Screen.height;
			
			if(scale>thresholdScale)
			{
				smallScale = scale/thresholdScale;
			}
		}

		myTransform.localScale = myTransform.localScale*smallScale;
	}


	protected override void Update()
	{
		base.Update();
	}

	
}
