/*
 * Holds serializable options and the player list. Backup copies four options into private fields;
 * Restore writes them back and pushes them through Main's setters so the screen, volumes and
 * cursor follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData
{
    //Options
    public bool CustomCursor = true;
    public bool FullScreen = true;
    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;

    /// <summary>
    /// -1 means no active player.
    /// </summary>
    public int ActivePlayerIndex = -1;
    public string GameLanguage = "";
    public List<Player> playerList = new List<Player>();
    public bool UnlockedGame = true;

    //Backup options
    private bool _CustomCursor;
    private bool _FullScreen;
    private float _MusicVolume;
    private float _SfxVolume;
    private bool _ShowHelp;


    public void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
    }

    /// <summary>
    /// Call Backup first; otherwise the private fields still hold false and 0.
    /// </summary>
    public void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    /// <summary>
    /// Exact, case-sensitive name match over playerList; an empty list returns false.
    /// </summary>
    public bool TemPlayer(string text)
    {
        var _found = false;
        foreach (var _player in playerList)
        {
            if (_player.SaveData.Name == text)
            {
                _found = true;
                break;
            }
        }
        return _found;
    }

}
