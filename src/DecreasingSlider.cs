/*
 * Counts a value down from a maximum set by Init and mirrors it as a 0-to-1 fill on a
 * UIProgressBar on the same object. Decrements raise one-shot events when the fill drops below 0.3
 * or below 0.2, or when the value hits zero. Increments clamp at the maximum and re-arm the 0.3
 * and 0.2 events once the fill climbs back above them. Init must run before either change method,
 * because it sets maxValue.
 */
using UnityEngine;

public class DecreasingSlider : MonoBehaviour 
{
    public delegate void DecreasingSliderDelegate();
    public event DecreasingSliderDelegate SliderEmpty;
    public event DecreasingSliderDelegate SliderLessThan20;
    public event DecreasingSliderDelegate SliderLessThan30;
	
	private UnityEngine.UI.UIProgressBar progressBar;
	
	private bool hasCalledLessThan20Delegate;
    private bool hasCalledLessThan30Delegate;
    private bool hasCalledEmptyDelegate;
	
	private float minValue, maxValue, currentValue;
	
	void Start ()
	{
		AssignSlider();
	}
	
	/// <summary>
	/// The lookup happens here as well as in Start, so Init works even when it is called before
	/// this component's Start.
	/// </summary>
	void AssignSlider ()
	{
		if (progressBar == null)
		{
			progressBar = GetComponent<UnityEngine.UI.UIProgressBar>();
		}
	}
	
	public void Init (float val)
	{
		AssignSlider();
		
		minValue = 0.0f;
		maxValue = val;
		
		progressBar.fillAmount = 1.0f;
		currentValue = val;
	}
	
	/// <summary>
	/// The value is clamped at minValue. SliderEmpty fires once until Refill runs.
	/// </summary>
	public void DecrementSliderValue (float val)
	{
		currentValue -= val;
		// The fill is the share of maxValue left: with max 80 and current 20, the fill is 0.25.
		progressBar.fillAmount = currentValue / maxValue;

	    if (currentValue <= minValue)
        {
	        currentValue = minValue;
            
	        progressBar.fillAmount = 0;
	        
	        if (SliderEmpty != null && !hasCalledEmptyDelegate)
            {
	            hasCalledEmptyDelegate = true;
	            SliderEmpty();
            }
        }
        else if (progressBar.fillAmount < 0.3f && SliderLessThan30 != null && !hasCalledLessThan30Delegate)
        {
	        SliderLessThan30();
            hasCalledLessThan30Delegate = true;
        }
        else if (progressBar.fillAmount < 0.2f && SliderLessThan20 != null && !hasCalledLessThan20Delegate)
        {
	        SliderLessThan20();
            hasCalledLessThan20Delegate = true;
        }
	}
	
	public void IncrementSliderValue (float val)
	{
		currentValue += val;
		
		if (currentValue > maxValue)
		{
			currentValue = maxValue;
		}
		
		progressBar.fillAmount = currentValue / maxValue;
		
		if (currentValue > maxValue)
		{
			currentValue = maxValue;
			progressBar.fillAmount = 1.0f;
		}

	    // Each flag is re-armed only when the fill rises above its own threshold, so each event
	    // can fire again on the next drop.
	    if (progressBar.fillAmount > 0.2f && hasCalledLessThan20Delegate)
        {
	        hasCalledLessThan20Delegate = false;
        }
        if (progressBar.fillAmount > 0.3f && hasCalledLessThan30Delegate)
        {
            hasCalledLessThan30Delegate = false;
        }
	}

	public void IncrementCurrentValue (float incValue)
	{
		IncrementSliderValue(incValue);
	}
	
	/// <summary>
	/// Restores the full value and re-arms the 20, 30 and empty events.
	/// </summary>
	public void Refill ()
	{
		currentValue = maxValue;
		progressBar.fillAmount = 1.0f;
		hasCalledLessThan20Delegate = false;
        hasCalledLessThan30Delegate = false;
        hasCalledEmptyDelegate = false;
	}

    public float CurrentValue 
	{ 
		get{ return currentValue; }
	}
}
