using UnityEngine;
using System.Collections.Generic;
public class YuJingXian : MonoBehaviour
{
	public GameObject Line;

    public bool HasBall = false;

	public bool Show = false;

	public float ShowSpeed;

	public List<GameObject> BallList;
    
    /// <summary>
    /// While a ball is present, alpha ping-pongs between 0 and 1; with ShowSpeed 2 one fade takes
    /// about half a second.
    /// </summary>
    void Update()
    {
		if(HasBall) 
		{
			if(Show)
			{
				Line.GetComponent<UISprite>().alpha -= Time.deltaTime*ShowSpeed;
				if(Line.GetComponent<UISprite>().alpha <= 0)
				{
					Show = false;
				}
			}
			else
			{
				Line.GetComponent<UISprite>().alpha += Time.deltaTime*ShowSpeed;
				if(Line.GetComponent<UISprite>().alpha >= 1)
				{
					Show = true;
				}
			}
		}
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only balls already marked InScene are counted, so balls still outside the scene never
        // start the blink.
        if (col.gameObject.tag == "Ball")
        {
            if (col.gameObject.GetComponent<Ball>().InScene)
            {
                Show = true;
				HasBall = true;
				BallList.Add(col.gameObject);
            }
        }
    }
	void OnTriggerStay2D(Collider2D col)
	{
		if (col.gameObject.tag == "Ball" && col.gameObject.GetComponent<Ball> ().InScene) 
		{
                HasBall = true;
			// A ball that lands in the zone enters it before it is InScene, so it is tracked here.
			if (!BallList.Contains(col.gameObject))
			{
				BallList.Add(col.gameObject);
			}
		} 
		else if (BallList.Count == 0)
		{
			// Any other collider staying in the zone hides the line and clears HasBall, unless a
			// tracked ball is still inside.
			Line.GetComponent<UISprite>().alpha = 0;
			HasBall = false;
		}
	}
    void OnTriggerExit2D(Collider2D col)
    {
		if (BallList.Contains(col.gameObject))
		{
            BallList.Remove(col.gameObject);
		}

		// The line hides only after the last tracked ball leaves.
		if(BallList.Count == 0)
		{
			HasBall = false;
			Line.GetComponent<UISprite>().alpha = 0;
		}
    }
}
