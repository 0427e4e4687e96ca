// Stand-in for the ad plug-in's zone type; no caller names a value.
public enum ADCVideoZoneType
{
	Interstitial
}
