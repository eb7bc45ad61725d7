/*
 * Manages the screen resolution. Awake builds a deduplicated list of monitor resolutions with
 * heights from 600 to 1200. Start applies the resolution stored in PlayerPrefs if the monitor
 * still supports it, otherwise the last entry of Screen.resolutions. ApplyResolution sets the
 * screen, can store width, height and fullscreen in PlayerPrefs, and notifies listeners. The list
 * and its text labels are kept in the same order, and CurrentResolutionIndex finds the current
 * entry by label.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour {

	private static int MIN_HEIGHT = 600;
	private static int MAX_HEIGHT = 1200;

	private List<Resolution> validResolutions;
	private List<string> validResolutionStrings;

	public delegate void OnScreenSizeChanged(int width, int height);
	public OnScreenSizeChanged screenSizeChangeListeners;

	void Awake() {
		InitValidResolutions();
	}

	void Start() {
		if (PlayerPrefsResolutionExists()) {
			Resolution resolution = GetPlayerPrefsResolution();
			if (IsResolutionValid(resolution)) {
				ApplyResolution(resolution, PlayerPrefs.GetInt("ResolutionFullscreen") != 0, false);
			} else {
				ApplyResolution(GetDefaultResolution(), Screen.fullScreen, false);
			}
		} else {
			// The default is written to PlayerPrefs only when nothing was stored; an unsupported
			// stored value is left as it is.
			ApplyResolution(GetDefaultResolution(), Screen.fullScreen, true);
		}
	}

	public void ApplyResolution(Resolution resolution, bool fullscreen, bool updatePlayerPrefs, bool force=true) {
		ApplyResolution(resolution.width, resolution.height, fullscreen, updatePlayerPrefs, force);
	}

	public void ApplyResolution(int width, int height, bool fullscreen, bool updatePlayerPrefs, bool force=true) {
		// When force is false, the call does nothing if width, height and fullscreen already
		// match.
		if (force || (Screen.currentResolution.width != width || Screen.currentResolution.height != height || Screen.fullScreen != fullscreen)) {
			Screen.SetResolution(width, height, fullscreen);
			if (updatePlayerPrefs) {
				PlayerPrefs.SetInt("ResolutionWidth", width);
				PlayerPrefs.SetInt("ResolutionHeight", height);
				PlayerPrefs.SetInt("ResolutionFullscreen", (fullscreen ? 1 : 0));
			}
			if (screenSizeChangeListeners != null) {
				// Listeners receive the requested width and height.
				screenSizeChangeListeners(width, height);
			}
		}
	}

	public bool IsResolutionValid(Resolution resolution) {
		return IsResolutionValid(resolution.width, resolution.height);
	}
	/// <summary>
	/// Checks all of Screen.resolutions, not the height-filtered list, and ignores refresh rate.
	/// </summary>
	public bool IsResolutionValid(int width, int height) {
		foreach (Resolution res in Screen.resolutions) {
			if (res.width == width && res.height == height) {
				return true;
			}
		}
		return false;
	}

	public Resolution GetDefaultResolution() {
		// Throws if Screen.resolutions is empty, since the index would be -1.
		return Screen.resolutions[Screen.resolutions.Length - 1];
	}

	public bool PlayerPrefsResolutionExists() {
		return PlayerPrefs.HasKey("ResolutionWidth");
	}

	public Resolution GetPlayerPrefsResolution() {
		// Return custom created Resolution with the current refresh rate.
		Resolution res = new Resolution();
		res.width = PlayerPrefs.GetInt("ResolutionWidth");
		res.height = PlayerPrefs.GetInt("ResolutionHeight");
		// Only width and height are stored, so the refresh rate comes from the current resolution.
		res.refreshRate = Screen.currentResolution.refreshRate;
		return res;
	}

	public List<string> ValidResolutionStrings { get { return validResolutionStrings; } }

	private void InitValidResolutions() {
		validResolutions = new List<Resolution>();
		validResolutionStrings = new List<string>();
		foreach (Resolution res in Screen.resolutions) {
			if (res.height >= MIN_HEIGHT && res.height <= MAX_HEIGHT
				&& !ContainsResolution(validResolutions, res)) {
				// Inserting at the front reverses the input order: 800x600 followed by 1024x768
				// gives [1024x768, 800x600]. Both lists are inserted together so their indexes
				// match.
				validResolutions.Insert(0, res);
				validResolutionStrings.Insert(0, ResolutionToString(res));
			}
		}
	}
	private bool ContainsResolution(List<Resolution> list, Resolution res) {
		foreach (Resolution r in list) {
			if (r.width == res.width && r.height == res.height) {
				return true;
			}
		}
		return false;
	}

	public int CurrentResolutionIndex {
		get {
			// Matches by label; gives 0 when the current resolution is not listed, for example one
			// taller than 1200.
			int index = validResolutionStrings.IndexOf(ResolutionToString(Screen.currentResolution));
			if (index == -1) { return 0; }
			return index;
		}
	}
	private string ResolutionToString(Resolution resolution) {
		return resolution.width + " x " + resolution.height;
	}
	
	public List<Resolution> ValidResolutions { get { return validResolutions; } }
}
