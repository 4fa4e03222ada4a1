/*
 * Logs each banner and interstitial ad event raised by AdmobAdAgent when debug is set, and keeps
 * an interstitial queued by requesting a new one after each interstitial failure or presentation.
 * Awake passes a static flag, shared by all instances, to AdmobAdAgent.RetainGameObject and calls
 * AdmobAd.Instance(). OnEnable and OnDisable add and remove the same twelve handlers on the
 * agent's static events, so the handlers run only while the component is enabled.
 */
using UnityEngine; 
	

public class AdmobAdListener : MonoBehaviour {
	/// <summary>
	/// Gates only the Debug.Log calls; the interstitial reload requests run whether or not it is
	/// set.
	/// </summary>
	public bool debug = true;
	
	/// <summary>
	/// Static, so one value is shared by every AdmobAdListener and is passed by reference for
	/// RetainGameObject to read and update.
	/// </summary>
	static bool _instanceFound = false;
	void Awake()
	{
		AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);
		AdmobAd.Instance();
	}

	/// <summary>
	/// Each += here has a matching -= in OnDisable; the static events hold a reference to this
	/// instance, so a missing removal would keep calling a disabled or destroyed listener.
	/// </summary>
	void OnEnable()
	{
		AdmobAdAgent.OnReceiveAd += this.OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd += this.OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen += this.OnPresentScreen;
		AdmobAdAgent.OnDismissScreen += this.OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication += this.OnLeaveApplication;
		AdmobAdAgent.OnReceiveAdInterstitial += this.OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += this.OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial += this.OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial += this.OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial += this.OnLeaveApplicationInterstitial;
		AdmobAdAgent.OnAdShown += this.OnAdShown;
		AdmobAdAgent.OnAdHidden += this.OnAdHidden;
	}

	void OnDisable()
	{
		AdmobAdAgent.OnReceiveAd -= this.OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd -= this.OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen -= this.OnPresentScreen;
		AdmobAdAgent.OnDismissScreen -= this.OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication -= this.OnLeaveApplication;
		AdmobAdAgent.OnReceiveAdInterstitial -= this.OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= this.OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial -= this.OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial -= this.OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial -= this.OnLeaveApplicationInterstitial;
		AdmobAdAgent.OnAdShown -= this.OnAdShown;
		AdmobAdAgent.OnAdHidden -= this.OnAdHidden;
	}

	void OnReceiveAd()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnReceiveAd() Fired.");
	}

	/// <summary>
	/// err is the message the agent passes with the failure and is only appended to the log.
	/// </summary>
	void OnFailedToReceiveAd(string err)
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnFailedToReceiveAd() Fired. Error: " + err);
	}

	void OnPresentScreen()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnPresentScreen() Fired.");
	}

	void OnDismissScreen()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnDismissScreen() Fired.");
	}

	void OnLeaveApplication()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnLeaveApplication() Fired.");
	}

	void OnReceiveAdInterstitial()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnReceiveAdInterstitial() Fired.");
	}

	/// <summary>
	/// A failed load at once asks for another, so each further failure sends a new request through
	/// this same handler.
	/// </summary>
	void OnFailedToReceiveAdInterstitial(string err)
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
		AdmobAd.Instance().LoadInterstitialAd(true); // In the case of interstitial failed to load, reload it again.
	}

	void OnPresentScreenInterstitial()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnPresentScreenInterstitial() Fired.");
		AdmobAd.Instance().LoadInterstitialAd(true); // In the case of interstitial success to show, reload the next ad.
	}

	void OnDismissScreenInterstitial()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnDismissScreenInterstitial() Fired.");
	}

	void OnLeaveApplicationInterstitial()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnLeaveApplicationInterstitial() Fired.");
	}

	void OnAdShown()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnAdShown() Fired.");

	}

	void OnAdHidden()
	{
		if(debug) Debug.Log(this.GetType().ToString()+" - OnAdHidden() Fired.");

	}
}
