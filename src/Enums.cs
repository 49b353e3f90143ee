public enum SONGTYPE { OPEN, LOCK, VIDEO, INVITE }

public enum VIDEOREWARD { SKIPABLE_ENDGAME, UNLOCKBALL, UNLOCKTHEME, UNLOCKSONG, CONTINUE, GETDIAMOND, UPLOADSONG, X2DIAMOND }

// POPUP_CLOSE comes first so that an unset popup reads as closed.
public enum LOCATION_NAME
{
    POPUP_CLOSE, HOME, BALL_LIST, ACHIEVEMENT, SETTINGS, TIPS, LANGUAGE_SELECTION, SHOP, FREE_GIFT,
    CONTINUE_GAME, DOWNLOAD_SONG
}

public enum FIRE_EVENT
{
    NONE,
    Button_DailyReward, Button_FreeVideo, Button_Rate_Us, Button_Settings, Button_Shop, Button_Tips,
    Change_Language, Continue_watch, change_ball, change_theme, facebook_login, fullads_game_request,
    local_song, local_song_unlock, lucky_spin, noti_open, preview_song, screen_view
}

public enum AchievementType
{
    UNLOCK_BALL_5, UNLOCK_BALL_ALL, UNLOCK_SONG_5, UNLOCK_SONG_10, UNLOCK_SONG_ALL, UNLOCK_THEME_2, UNLOCK_THEME_ALL
}

public enum AchievementStatus { LOCK, UNLOCK, RECEIVED }

public enum SONG_PLAY_COST { Diamonds, RewardVideo }

public enum LOGIN_TYPE { New_User, Existing_User }

public enum SONG_STATUS { song_start, song_result }

// The state of the song RemoteFilesData last checked or fetched. NEED_UPDATE: an older copy is on
// the device while the new one downloads; DOWNLOADING: there is no copy yet.
public enum FILE_DATA_STATUS { READY, NEED_UPDATE, DOWNLOADING }

public enum PopUpAnimate { NONE, MOVEUP }

public enum BackgroundLineState { }
