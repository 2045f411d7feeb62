/*
 * Slides a popup in from `fromWhere` to the position it had at Awake, and back out again, using
 * iTween moves whose completion callbacks set the state flags and raise the open and close events.
 * `is_loading` blocks new Show or Hide calls while a tween runs, and `is_opening` records that the
 * popup is open.
 */
using UnityEngine;

public class SpritePopup : SpriteControl
{
	public delegate void PopupDelegate(object sender);
	
	public PopupDelegate ondidopen;
	public PopupDelegate ondidclose;
	public PopupDelegate onopening;
	public PopupDelegate onclosing;

	/// <summary>
	/// Set once in Awake, so it is the resting open position every Show tweens back to.
	/// </summary>
	private Vector3 origin;
	public Vector3 fromWhere;

	public iTween.EaseType openingEffect = iTween.EaseType.easeOutBack;
	public iTween.EaseType closingEffect = iTween.EaseType.easeInBack;
	
	[HideInInspector]
	public bool is_loading = false;
	[HideInInspector]
	public bool is_opening = false;

	public bool Visible
	{
		get
		{
			return is_opening;
		}
	}

	void Awake()
	{
		origin = transform.position;
	}

	public void SetVisible(bool visible)
	{
        gameObject.SetActive(visible);
	}
	
	public void Show()
	{
		if(!is_loading)
		{

			if(!is_opening)
			{
                is_loading = true;
                SetVisible(true);
				transform.position = fromWhere;
				// iTween calls `OnOpenComplete` on gameObject by name, so renaming it leaves
				// `is_loading` stuck true.
				iTween.MoveTo(gameObject, iTween.Hash("position", origin, "time", .5f, "easetype", openingEffect
				        , "oncompletetarget",gameObject, "oncomplete", "OnOpenComplete"));

				if(onopening != null)
				{
					onopening(this);
				}
			}
			else
			{
				return;
			}
		}

		return;
	}
	public void Show(float time)
	{
		if(!is_loading)
		{
			
			if(!is_opening)
			{
                is_loading = true;
                SetVisible(true);
				transform.position = fromWhere;
				iTween.MoveTo(gameObject, iTween.Hash("position", origin, "time", time, "easetype", openingEffect
				                                      , "oncompletetarget",gameObject, "oncomplete", "OnOpenComplete"));
				if(onopening != null)
				{
					onopening(this);
				}
			}
			else
			{
				return;
			}
		}
		
		return;
	}

	public void Hide()
	{
		if(!is_loading)
		{
			
			if(is_opening)
			{
				is_loading = true;
                // The object stays active here; OnCloseComplete deactivates it after the tween.
                iTween.MoveTo(gameObject, iTween.Hash("position", fromWhere, "time", .5f, "easetype", closingEffect
				        , "oncompletetarget", gameObject, "oncomplete", "OnCloseComplete"));
			
				if(onclosing != null)
				{
					onclosing(this);
				}
			}
			else
			{
				return;
			}
		}
		
		return;
	}

	private bool hidenWithTime = false;
	/// <summary>
	/// Makes Hiden do nothing for three seconds, then hides without a tween.
	/// </summary>
	public void hidenByTime(){
		hidenWithTime = true;
		Invoke("turnOffHideByTime", 3);
	}
	protected virtual void Hidening() { }
	/// <summary>
	/// Closes at once, even when not open or mid-tween.
	/// </summary>
	public void Hiden(){
		if(hidenWithTime) return;
		Hidening();
		OnCloseComplete ();
	}

	void turnOffHideByTime(){
		hidenWithTime = false;
		Hiden ();
	}
	
	void OnOpenComplete()
	{
		is_loading = false;
		is_opening = true;
		
		if(ondidopen != null)
		{
			ondidopen(this);
		}
	}
	
	void OnCloseComplete()
	{
		is_loading = false;
		is_opening = false;
		
		SetVisible(false);

		if(ondidclose != null)
		{
			ondidclose(this);
		}
	}
}
