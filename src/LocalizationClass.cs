/*
 * Holds the game's UI text in three languages and stores the player's language choice. Text is
 * read as wordList[key][languageIndex]: the outer key is usually the English wording, and the
 * inner index picks the translation. ChangeCurrentLanguage only writes the chosen index to
 * PlayerPrefs. Nothing in this class reads that index back or updates text already shown, so
 * callers must look it up and apply the strings themselves.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table lives in a static field, so it is built once, before the class is first used, and
/// every caller shares the same dictionaries. The entries are added through a collection
/// initializer. A repeated outer key therefore makes Add throw during static initialization, which
/// surfaces as a TypeInitializationException, and every later use of the class fails too. Each new
/// entry needs its own key and should supply indexes 0, 1 and 2 like all the existing ones, so that
/// any language index that works for one key works for all.
/// </summary>
public static class LocalizationClass
{
    /// <summary>
    /// Outer keys are matched exactly, including case and whitespace. "Your score: " needs its
    /// trailing space, "Free  " needs both spaces, and "Best score" has no colon even though its
    /// text "Best score: " does. Index 0 text is not always the key: "WatchAd" gives "Watch an ad?"
    /// and "Tutorial1" gives a full sentence. Some values contain "\n" to break the line in the UI,
    /// such as "En\nligne". "Free  " has the same text in all three slots. The indexer throws
    /// KeyNotFoundException for an unknown key or an index outside 0–2, while TryGetValue returns
    /// false instead.
    /// </summary>
    public static Dictionary<string, Dictionary<int, string>> wordList = new Dictionary<string, Dictionary<int, string>>
    {
                { "Fight",
                    new Dictionary<int, string>()
                    {
                        { 0, "Fight" },
                        { 1, "Jouer" },
                        { 2, "スタート" }
                    }
                },
                { "Edit",
                    new Dictionary<int, string>()
                    {
                        { 0, "Edit" },
                        { 1, "Éditer" },
                        { 2, "エディット" }
                    }
                },
                { "Store",
                    new Dictionary<int, string>()
                    {
                        { 0, "Store" },
                        { 1, "Boutique" },
                        { 2, "ストア" }
                    }
                },
                { "Tutorial",
                    new Dictionary<int, string>()
                    {
                        { 0, "Tutorial" },
                        { 1, "Tutorial" },
                        { 2, "チュートリアル" }
                    }
                },
                { "Last Standing!",
                    new Dictionary<int, string>()
                    {
                        { 0, "Last Standing!" },
                        { 1, "Dernier Survivant!" },
                        { 2, "ボーナス　ゲット！" }
                    }
                },
                {"WINNER:",
                    new Dictionary<int, string>()
                    {
                        { 0, "WINNER:" },
                        { 1, "VAINQUEUR:" },
                        { 2, "優勝者：" }
                    }
                },
                {"Draw!",
                    new Dictionary<int, string>()
                    {
                        { 0, "Draw!" },
                        { 1, "Égalité!" },
                        { 2, "引き分け！" }
                    }
                },
                {"Time's up!",
                    new Dictionary<int, string>()
                    {
                        { 0, "Time's up!" },
                        { 1, "Temps écoulé!" },
                        { 2, "時間切れ！" }
                    }
                },
                {"Developed by:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Developed by:" },
                        { 1, "Développé par:" },
                        { 2, "制作者：" }
                    }
                },
                { "Assets by:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Assets by:" },
                        { 1, "Graphismes par:" },
                        { 2, "素材提供元："},
                    }
                },
                { "Sounds volume:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Sounds volume:" },
                        { 1, "Volume du son:" },
                        { 2, "音量：" }
                    }
                },
                { "Language:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Language:" },
                        { 1, "Langue:" },
                        { 2, "言語：" }
                    }
                },
                {"Tutorial1",
                    new Dictionary<int, string>()
                    {
                        { 0, "Tap anywhere on the screen to position the joystick, then drag the joystick to move." },
                        { 1, "Tapotez n'importe où pour positioner le joystick, puis tirez le joystick pour bouger." },
                        { 2, "画面上をタップすると操作キーが現れますので、好きな方向にドラッグして動かしてください。"}
                    }
                },
                {"Tutorial2",
                    new Dictionary<int, string>()
                    {
                        {0, "Tap the dash button to slice forward a fixed distance. This will slice other players in two." },
                        { 1, "Tappez le bouton 'dash' pour esquiver vers l'avant. Ceci coupe les ennemis rencontrés en deux." },
                        { 2, "DASHボタンをタップすると一定距離をダッシュします。その時に敵プレイヤーをスライスすることが出来ます。" }
                    }
                },
                {"Tutorial3",
                    new Dictionary<int, string>()
                    {
                        { 0, "Cut through the center of an enemy to kill him." },
                        { 1, "Coupez à travers le centre d'un ennemi pour l'éliminer." },
                        { 2, "敵の真ん中を狙ってスライスして、敵を倒しましょう！" }
                    }
                },
                {"Clear",
                    new Dictionary<int, string>()
                    {
                        { 0, "Clear" },
                        { 1, "Nouveau" },
                        { 2, "消去" }
                    }
                },
                {"Exit",
                    new Dictionary<int, string>()
                    {
                        { 0, "Exit" },
                        { 1, "Quitter" },
                        { 2, "戻る" }
                    }
                },
                {"Colors",
                    new Dictionary<int, string>()
                    {
                        { 0, "Colors" },
                        { 1, "Couleurs" },
                        { 2, "色" }
                    }
                },
                {"Character Slots",
                    new Dictionary<int, string>()
                    {
                        { 0, "Character Slots" },
                        { 1, "Emplacements de personnages" },
                        { 2, "キャラクター" }
                    }
                },
                {"Additional character slot",
                    new Dictionary<int, string>()
                    {
                        { 0, "Additional character slot" },
                        { 1, "Emplacement de personnage suplémentaire" },
                        { 2, "追加キャラクター" }
                    }
                },
                {"Cancel",
                    new Dictionary<int, string>()
                    {
                        { 0, "Cancel" },
                        { 1, "Annuler" },
                        { 2, "キャンセル" }
                    }
                },
                {"Free  ",
                    new Dictionary<int, string>()
                    {
                        { 0, "Free  " },
                        { 1, "Free  " },
                        { 2, "Free  " }
                    }
                },
                {"Yes",
                    new Dictionary<int, string>()
                    {
                        { 0, "Yes" },
                        { 1, "Oui" },
                        { 2, "はい" }
                    }
                },
                {"WatchAd",
                    new Dictionary<int, string>()
                    {
                        { 0, "Watch an ad?" },
                        { 1, "Regarder une pub?" },
                        { 2, "広告をみる？" }
                    }
                },
                {"Could not connect to server:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Could not connect to server:" },
                        { 1, "Impossible de joindre le serveur:" },
                        { 2, "サーバーに接続出来ません：" }
                    }
                },
                {"ConnectingServer",
                    new Dictionary<int, string>()
                    {
                        { 0, "Connecting \nto server..." },
                        { 1, "Connexion \nau serveur..." },
                        { 2, "サーバーに接続中。。。" }
                    }
                },
                {"Leaving server.",
                    new Dictionary<int, string>()
                    {
                        { 0, "Leaving server." },
                        { 1, "Retour au menu." },
                        { 2, "サーバー退出中。" }
                    }
                },
                {"Tutorial4",
                    new Dictionary<int, string>()
                    {
                        { 0, "When you eliminate an enemy in endless mode, you can dash again!" },
                        { 1, "Quand vous éliminez un ennemi en mode Sans Limite, vous pouvez esquiver de nouveau!" },
                        { 2, "エンドレスモードでは、敵を倒すとすぐダッシュが出来ます。" }
                    }
                },
                {"Online",
                    new Dictionary<int, string>()
                    {
                        { 0, "Online" },
                        { 1, "En\nligne" },
                        { 2, "オンライン" }
                    }
                },
                {"Endless",
                    new Dictionary<int, string>()
                    {
                        { 0, "Endless" },
                        { 1, "Sans Limite" },
                        { 2, "エンドレス" }
                    }
                },
                {"Your score: ",
                    new Dictionary<int, string>()
                    {
                        { 0, "Your score: " },
                        { 1, "Votre score: " },
                        { 2, "スコア:  " }
                    }
                },
                {"Best score",
                    new Dictionary<int, string>()
                    {
                        { 0, "Best score: " },
                        { 1, "Meilleur score: " },
                        { 2, "ベストスコア:  " }
                    }
                },
                {"Replay",
                    new Dictionary<int, string>()
                    {
                        { 0, "Replay" },
                        { 1, "Rejouer" },
                        { 2, "もう一度" }
                    }
                },
                {"Quit",
                    new Dictionary<int, string>()
                    {
                        { 0, "Quit" },
                        { 1, "Quitter" },
                        { 2, "やめる" }
                    }
                },
                {"Size",
                    new Dictionary<int, string>()
                    {
                        { 0, "Size" },
                        { 1, "Taille" },
                        { 2, "大きさ" }
                    }
                },
                {"Giant",
                    new Dictionary<int, string>()
                    {
                        { 0, "Giant" },
                        { 1, "Géant" },
                        { 2, "巨人" }
                    }
                },
                 { "Ads frequency:",
                    new Dictionary<int, string>()
                    {
                        { 0, "Ads frequency:" },
                        { 1, "Fréquence des pubs:" },
                        { 2, "広告表示設定:" }
                    }
                }
    };

    /// <summary>
    /// Saves the index with PlayerPrefs.SetInt under "currentLanguage", replacing any earlier
    /// value. The argument is not range-checked, so any int is stored, but only 0, 1 and 2 have
    /// text in wordList. A later lookup with any other stored value throws unless it is guarded.
    /// PlayerPrefs keeps the change in memory until it is written to disk by PlayerPrefs.Save or a
    /// normal application quit.
    /// </summary>
    public static void ChangeCurrentLanguage(int newLanguage)
    {
        // Example: ChangeCurrentLanguage(1) stores 1, and a lookup of wordList["Quit"][1] then
        // gives "Quitter". If the key was never set, PlayerPrefs.GetInt("currentLanguage") returns
        // 0, so the index 0 texts act as the default.
        PlayerPrefs.SetInt("currentLanguage", newLanguage);
    }
}
