/*
 * Reads and writes game settings in PlayerPrefs under fixed keys: the current level, music and
 * sound switches with their volumes, dialog flags, a session counter and per-level stars. Switches
 * are stored as ints, 1 for on and 0 for off. Each getter supplies a default when its key is
 * absent, so a first run starts at level 1 with music and sounds on.
 */
using UnityEngine;

public class GamePreferences : MonoBehaviour {

	private const string LEVEL              = "LEVEL";
    private const string GAME_MUSIC         = "GAME_MUSIC";
    private const string GAME_MUSIC_VOL     = "GAME_MUSIC_VOL";
    private const string JUMP_SOUND         = "JUMP_SOUND";
    private const string JUMP_SOUND_VOL     = "JUMP_SOUND_VOL";
    private const string PICKUP_SOUND       = "PICKUP_SOUND";
    private const string PICKUP_SOUND_VOL    = "PICKUP_SOUND_VOL";
    private const string COOKIES_DIALOG     = "COOKIES";
    private const string RATE_APP_DIALOG    = "RATE_DIALOG";
    private const string SESION_NUMBER      = "SESION_NUMBER";
    private const string STAR_LEVEL         = "STAR_LEVEL";

    /// <summary>
    /// The key is STAR_LEVEL followed by the given string, so level_star "3" writes the key
    /// "STAR_LEVEL3".
    /// </summary>
    public void setStar(string level_star, bool active){
        if(active){
            PlayerPrefs.SetInt(STAR_LEVEL + level_star, 1);
        }
        else
        {
            PlayerPrefs.SetInt(STAR_LEVEL + level_star, 0);
        }
    }
    public bool getStar(string level_star){      
        // Any nonzero stored value counts as a star, and an absent key reads as 0, so a level
        // never set reports false.
        int count = PlayerPrefs.GetInt(STAR_LEVEL + level_star, 0);
        if (count == 0){
            return false;
        }
    
        return true;
    }

    public void setLevel(int level){      
        PlayerPrefs.SetInt(LEVEL, level);
    }
    public int getLevel(){
        // Defaults to level 1 when nothing has been saved.
        return PlayerPrefs.GetInt(LEVEL, 1);
    }

    public void setGameMusic(bool on){      
        if(on){
            PlayerPrefs.SetInt(GAME_MUSIC, 1);
        }
        else{
            PlayerPrefs.SetInt(GAME_MUSIC, 0);
        }
    }
    public bool getGameMusic(){
        // Only a stored 1 means on. An absent key defaults to 1 (on), and any other value, such as
        // 0, reads as off.
        if(PlayerPrefs.GetInt(GAME_MUSIC, 1) == 1){
            return true;
        }
        return false;    
    }

    public void setGameMusicVol(float f){      
        PlayerPrefs.SetFloat(GAME_MUSIC_VOL, f);
    }
    public float getGameMusicVol(){
        // Music volume defaults to 0.15 when unset; the stored float is returned without clamping.
        return PlayerPrefs.GetFloat(GAME_MUSIC_VOL, 0.15f);
    }

    public void setJumpSound(bool on){      
        if(on){
            PlayerPrefs.SetInt(JUMP_SOUND, 1);
        }
        else{
            PlayerPrefs.SetInt(JUMP_SOUND, 0);
        }
    }
    public bool getJumpSound(){
        // Same rule as music: only 1 means on, and the default is on.
        if(PlayerPrefs.GetInt(JUMP_SOUND, 1) == 1){
            return true;
        }
        return false;    
    }

    public void setJumpSoundVol(float f){      
        PlayerPrefs.SetFloat(JUMP_SOUND_VOL, f);
    }
    public float getJumpSoundVol(){
        // Sound effect volumes default to 0.5.
        return PlayerPrefs.GetFloat(JUMP_SOUND_VOL, 0.5f);
    }

    public void setPickupSound(bool on){      
        if(on){
            PlayerPrefs.SetInt(PICKUP_SOUND, 1);
        }
        else{
            PlayerPrefs.SetInt(PICKUP_SOUND, 0);
        }
    }
    public bool getPickupSound(){
        if(PlayerPrefs.GetInt(PICKUP_SOUND, 1) == 1){
            return true;
        }
        return false;    
    }

    public void setPickupSoundVol(float f){      
        PlayerPrefs.SetFloat(PICKUP_SOUND_VOL, f);
    }
    public float getPickupSoundVol(){      
        return PlayerPrefs.GetFloat(PICKUP_SOUND_VOL, 0.5f);
    }

    public void setCookiesDialog(int i){
        PlayerPrefs.SetInt(COOKIES_DIALOG, i);
    }
    public int getCookiesDialog(){
        // The cookies and rate dialog flags both default to 1; LoadSceneOnClick shows the rate
        // dialog only while getRateDialog returns 1.
        return PlayerPrefs.GetInt(COOKIES_DIALOG, 1);
    }

    public void setRateDialog(int i){
        PlayerPrefs.SetInt(RATE_APP_DIALOG, i);
    }
    public int getRateDialog(){
        return PlayerPrefs.GetInt(RATE_APP_DIALOG, 1);
    }

    public void setSesionNumber(int n){
        PlayerPrefs.SetInt(SESION_NUMBER, n);
    }
    public int getSesionNumber(){
        // The session count starts at 0 when unset.
        return PlayerPrefs.GetInt(SESION_NUMBER, 0);
    }
}
