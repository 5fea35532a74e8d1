/*
 * Shows a loading screen: on start it puts one of ten tip sprites into quickTip at random, then
 * each frame checks whether scene 3 has fully streamed and, once it has, restores normal time
 * speed and loads that scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    public Text loadingText;
    public Slider progress;
	public Image  quickTip;

	public Sprite text1;
	public Sprite text2;
	public Sprite text3;
	public Sprite text4;
	public Sprite text5;
	public Sprite text6;
	public Sprite text7;
	public Sprite text8;
	public Sprite text9;
	public Sprite text10;

	void Start()
	{
	
		// The integer overload excludes the upper bound, so this yields 1 to 10; stored as float,
		// but whole numbers keep the == checks exact.
		float quickTipGen = Random.Range (1, 11);

		
		if (quickTipGen == 1)
		{
			quickTip.sprite = text1;
		}
		else if (quickTipGen == 2) 
		{
			quickTip.sprite = text2;
		}
		else if (quickTipGen == 3) 
		{
			quickTip.sprite = text3;

		}
		else if (quickTipGen == 4) 
		{
			quickTip.sprite = text4;
		}
		else if (quickTipGen == 5) 
		{
			quickTip.sprite = text5;
		}
		else if (quickTipGen == 6) 
		{
			quickTip.sprite = text6;
		}
		else if (quickTipGen == 7) 
		{
			quickTip.sprite = text7;
		}
		else if (quickTipGen == 8) 
		{
			quickTip.sprite = text8;
		}
		else if (quickTipGen == 9) 
		{
			quickTip.sprite = text9;
		}
		else if (quickTipGen == 10) 
		{
			quickTip.sprite = text10;
		}

	}


    // Update is called once per frame
    void Update()
    {
        if (Application.GetStreamProgressForLevel(3) == 1.0f)
        {
            // Time.timeScale persists across scene loads, so resetting it keeps scene 3 from
            // starting paused or slowed.
            Time.timeScale = 1;
            Application.LoadLevel(3);
        }
    }


}
