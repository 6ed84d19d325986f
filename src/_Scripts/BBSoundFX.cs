/*
 * Plays UI sound effects and crossfades between background and combat music when notifications
 * arrive whose names match its public methods. Start loads each clip from Resources using file
 * names in the configuration, keeps the object across scene loads, applies the saved settings and
 * subscribes. OnLevelWasLoaded subscribes again after each scene change. effectsOn and musicOn,
 * refreshed from PlayerPrefs, gate effect playback and the music fade-ins.
 */
using UnityEngine;

public class BBSoundFX : MonoBehaviour
{
	public AudioClip buttonClick,pageFlip,theEnd;

	public BBSoundFader musicSourceBackground;
	public BBSoundFader musicSourceCombat;
	
	/// <summary>
	/// A pool for effects: playClip uses the first source that is not playing, so overlapping
	/// sounds need more than one entry.
	/// </summary>
	public AudioSource[] sources;
	
	public bool effectsOn = true;
	public bool musicOn = true;

	void Start()
	{
		loadFromConfig();
		DontDestroyOnLoad (gameObject);
		BBSoundSettingsChanged();
		setupObservers();
	}

	void loadFromConfig(){
		buttonClick = Resources.Load("Media/soundFX/"+BBConfigManager.instance.configuration["ButtonClick"].ToString()) as AudioClip;
		pageFlip = Resources.Load("Media/soundFX/"+BBConfigManager.instance.configuration["PageFlip"].ToString()) as AudioClip;
		theEnd = Resources.Load("Media/soundFX/"+BBConfigManager.instance.configuration["TheEnd"].ToString()) as AudioClip;
		musicSourceBackground.audio.clip = Resources.Load("Media/Music/"+BBConfigManager.instance.configuration["MusicBackground"].ToString()) as AudioClip;
		musicSourceCombat.audio.clip = Resources.Load("Media/Music/"+BBConfigManager.instance.configuration["MusicCombat"].ToString()) as AudioClip;
	}

	void setupObservers(){
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToNothing");
		BBNotificationServer.instance.addObserver(gameObject, "BBSoundSettingsChanged");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToBackground");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToCombat");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayPageFlip");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayBoxCheck");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayActivate");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayTheEnd");
	}

	void OnLevelWasLoaded(int level){
		setupObservers();
	}

	public void BBCrossfadeToNothing() {
		if (musicOn == true){
			musicSourceBackground.fadeOut();
			musicSourceCombat.fadeOut();
		}
	}
	
	public void BBCrossfadeToBackground(){
		
		// Always fade our combat music when we request background.
		musicSourceCombat.fadeOut();
		
		// Some games (local childrens book) do not want background music in game.
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu")){
			// With this flag set, the request only silences the combat music and nothing fades in.
			return;
		}

		if (musicOn == true){
			musicSourceBackground.fadeIn();
		}
	}
	
	public void BBCrossfadeToCombat(){
		
		// Need to turn off the background music if we want combat.
		musicSourceBackground.fadeOut();
		
		// Some games (local childrens book) do not want background music in game.
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu")){
			// The background music is already fading out, so combat gets silence rather than
			// music.
			return;
		}

		if (musicOn == true){
			musicSourceCombat.fadeIn();
		}
	}

	public void  BBSoundSettingsChanged() {

		// Both settings default to 0, so with no saved prefs the effects and the music both start
		// off.
		if (PlayerPrefs.GetInt("BBSoundEffectsOn", 0) == 0){
			effectsOn = false;
		} else {
			effectsOn = true;
		}
		
		if (PlayerPrefs.GetInt("BBMusicOn", 0) == 0){
			musicOn = false;
			musicSourceBackground.fadeOut();
			musicSourceCombat.fadeOut();
		} else {
			musicOn = true;

			// Only fade in if not already playing.
			if (musicSourceBackground.audio.isPlaying == false){
				musicSourceBackground.fadeIn();
			}
		}
	}
	
	public void BBPlayBoxCheck(){
		playClip(buttonClick);
	}
	
	public void BBPlayTheEnd(){
		playClip(theEnd);
	}
	
	public void BBPlayPageFlip(){
		playClip(pageFlip);
	}
	
	public void BBPlayActivate(){
		playClip(buttonClick);
	}

	public void playClip(AudioClip clip){

		if (effectsOn == false) {
			return;
		}

		// If every source is busy, the clip is not played at all.
		foreach (AudioSource source in sources) {
			if (source.isPlaying){
				continue;
			}
			
			source.clip = clip;
			source.Play();
			break;
		}
	}
}
