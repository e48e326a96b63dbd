/*
 * Handles the settings screen's buttons: opening and closing it over the lobby, switching
 * language, choosing a sound mode, and setting a cloud password. Every handler first asks
 * Manager.checkButtonClickable and returns early when it refuses. Language and sound choices are
 * written to SecurePlayerPrefs and saved at once, then applied. The password flow shows a
 * sub-layer, checks the entered length, and sends the nickname and password to the server.
 * Instance finds the component on the object named SettingsManager on first access and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Settings : MonoBehaviour {


    /// <summary>
    /// Set to 0 or 1 by the sound handlers; the source's own volume is set alongside it.
    /// </summary>
    public float effectVolumn = 1f;

    public GameObject layer_mewPassword;
    public UnityEngine.UI.Text text_password;

    private static Settings instance = null;
    public static Settings Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("SettingsManager").GetComponent<Settings>();

            return instance;
        }
    }
         
    #region settings on/off
    public void onClickSettings_open()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        // Open and close toggle the lobby and settings layers in opposite directions.
        Manager.Instance.layerList[(int)Manager.LayerType.Lobby].SetActive(false);
        Manager.Instance.layerList[(int)Manager.LayerType.Settings].SetActive(true);
        // The password sub-layer is hidden whenever the screen opens, so it never reappears from a
        // previous visit.
        layer_mewPassword.SetActive(false);
    }

    public void onClickSettings_close()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        Manager.Instance.layerList[(int)Manager.LayerType.Lobby].SetActive(true);
        Manager.Instance.layerList[(int)Manager.LayerType.Settings].SetActive(false);
    }
    #endregion



    #region language
    public void onClickSettings_korean()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        onClickSettings_language(MultiLanguage.Language.Korean);
    }
    public void onClickSettings_english()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        onClickSettings_language(MultiLanguage.Language.English);
    }

    /// <summary>
    /// Order matters: the language is saved and set before static texts, lobby and leaderboard are
    /// refreshed, so they and the confirmation message appear in the new language.
    /// </summary>
    private void onClickSettings_language(MultiLanguage.Language language)
    {
        SecurePlayerPrefs.SetInt(GameConfig.PrefTag_Language, (int)language );
        SecurePlayerPrefs.Save();

        MultiLanguage.setLanguage(language);

        GlobalFunction.setStaticTexts();

        GameLobby.updateUI(false);
        GameLobby.updateLeaderBoardUI();

        MessageBox.show(MultiLanguage.get("msg_languageChanged"), MessageBox.Type.OK);
    }
    #endregion


    #region sound
    public void onClickSettings_soundOff()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        // Off mutes both the attached audio source and effects; effect-only keeps effects at 1; on
        // sets both to 1.
        audio.volume = 0f;
        effectVolumn = 0f;

        SecurePlayerPrefs.SetInt(GameConfig.PrefTag_SoundOption, (int)SoundOptionTag.None);
        SecurePlayerPrefs.Save();
    }
    public void onClickSettings_soundEffectOnly()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        audio.volume = 0f;
        effectVolumn = 1f;

        SecurePlayerPrefs.SetInt(GameConfig.PrefTag_SoundOption, (int)SoundOptionTag.EffectOnly);
        SecurePlayerPrefs.Save();
    }
    public void onClickSettings_soundOn()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        audio.volume = 1f;
        effectVolumn = 1f;

        SecurePlayerPrefs.SetInt(GameConfig.PrefTag_SoundOption, (int)SoundOptionTag.All);
        SecurePlayerPrefs.Save();
    }
    #endregion

    #region cloud password
    public void onClickSettings_newPassword()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        layer_mewPassword.SetActive(true);
    }

    public void onClickSettings_newPassword_ok()
    {
        if (!Manager.checkButtonClickable("Settings", "btn_newPassword_ok"))
            return;

        string newPassword = this.text_password.text;
        // The field is cleared before validation, so a rejected password must be typed again.
        this.text_password.text = string.Empty;

        // Accepted lengths run from 4 to 12 characters inclusive; a 3-character entry shows the
        // too-short message with 4 filled in.
        if (newPassword.Length < 4)
        {
            MessageBox.show(string.Format(MultiLanguage.get("msg_tooShortPassword"), 4), MessageBox.Type.OK);
            return;
        }
        if (newPassword.Length > 12)
        {
            MessageBox.show(string.Format(MultiLanguage.get("msg_tooLongPassword"), 12), MessageBox.Type.OK);
            return;
        }



        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict.Add("nickname", GameData.getNickname());
        dict.Add("password", newPassword);

        // The server call is tied to the current nickname; the sub-layer closes only when
        // validation passes.
        NetworkManager.sendPacket(ParseCloudCodeTag.SetPassword, dict);



        layer_mewPassword.SetActive(false);
        
    }

    public void onClickSettings_newPassword_cancel()
    {
        if (!Manager.checkButtonClickable(string.Empty, string.Empty))
            return;

        layer_mewPassword.SetActive(false);
    }
    #endregion
}
