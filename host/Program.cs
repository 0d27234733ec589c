using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part and no more. It makes the scenes, loads the intro, steps frames, prints the log
// and reads commands on standard input; end of input, quit or Application.Quit ends it.

// The log, as Unity's console with Collapse on: an error already shown is not shown again.
var shown = new HashSet<string>();
int printed = 0;
StandIn.Quiet = true;
StandIn.Log += l => { if (!l.StartsWith("Error") || shown.Add(l)) { Console.WriteLine(l); printed++; } };

// The game's achievements as set up on the Play Games console: the ids GpgsManager reports (LoadAchievements lists them, locked until reported).
foreach (string id in ("ALL STAGE_1 STAGE_2 STAGE_3 LEVEL_1 LEVEL_2 LEVEL_3 LEVEL_4 SCORE_1 SCORE_2 SCORE_3 KILL_MOBS_1 KILL_MOBS_2 BOMB_1 BOMB_2 BOMB_3 "
    + "CANDY_BOX_1 CANDY_BOX_2 CANDY_BOX_3 MAKE_EXTRA_1 MAKE_EXTRA_2 NORMAL_BOX_1 NORMAL_BOX_2 ALL_BOX_1 ALL_BOX_2 ICE_WALK_1 ICE_WALK_2 ICE_WALK_3 "
    + "KILL_LADYBUG KILL_FIRE_ANT KILL_STAG_BEETLE KILL_FIREFLY STUN STEP_ON_BUGS WATER_BALLOON MUD_BALLOON EXTRA_BALLOON BEST_WAVE JELLY_BOX THREE_COMBO").Split(' '))
    GooglePlayGames.PlayGamesPlatform.DefinedAchievements.Add("ACHIEVEMENT_ID_" + id);
// The content the first commit lacks: the art folders and a blank, playable body for each character the game names (0 the
// free one, then those with a product key), so the box and the select screen have characters to give and show.
CharacterNames.LoadCharacterKeys();
Content.Register(new[] { 0 }.Concat(CharacterNames.CharacterKeys.Keys));
Scenes.RegisterAll();
SceneManager.LoadScene(Scenes.Intro);
Settle();
Console.WriteLine("commands: key KEY [N] | tap NAME | call NAME METHOD [ARG] | swipe DX | frames N | quit");
string line;
while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    if (w[0] == "quit") break;
    GameObject target = w.Length > 1 && (w[0] == "tap" || w[0] == "call") ? Find(w[1]) : null;
    if (target == null && (w[0] == "tap" || w[0] == "call")) { Console.WriteLine("no active object named " + (w.Length > 1 ? w[1] : "")); continue; }
    bool isKey = Enum.TryParse(w.Length > 1 ? w[1] : "", true, out KeyCode key), isNumber = int.TryParse(w[0] == "key" ? w.Length > 2 ? w[2] : "1" : w.Length > 1 ? w[1] : "", out int n);
    if (!(w[0] == "key" && isKey && isNumber || w[0] == "tap" || w[0] == "call" && w.Length > 2 || (w[0] == "frames" || w[0] == "swipe") && isNumber)) { Console.WriteLine("unknown command: " + line); continue; }
    Console.WriteLine("> " + line);
    // A key held for N frames (one by default): about 5 frames of an arrow walk one cell.
    if (w[0] == "key") { StandIn.HoldKey(key); StandIn.Step(n); StandIn.ReleaseKey(key); }
    else if (w[0] == "tap") StandIn.Tap(target);
    else if (w[0] == "call") target.SendMessage(w[2], w.Length > 3 ? w[3] : null);
    // A finger down at the screen's centre, moved DX pixels over 20 frames, then lifted.
    else if (w[0] == "swipe")
        for (int i = 0; i <= 21; i++)
        {
            StandIn.Touch(new Vector2(Screen.width / 2 + n * Math.Min(i, 20) / 20, Screen.height / 2), i == 0 ? TouchPhase.Began : i == 21 ? TouchPhase.Ended : TouchPhase.Moved);
            StandIn.Step();
        }
    if (w[0] == "frames") { StandIn.Step(n); Status(n); }
    else Settle();
}

// The active object of that name; one not there yet is waited for (at most 60 s), as a player waits for a button to show.
static GameObject Find(string name)
{
    GameObject go = GameObject.Find(name);
    for (int i = 0; go == null && i < 3600 && !StandIn.QuitRequested; i++, go = GameObject.Find(name)) StandIn.Step();
    return go;
}

// Runs frames until 5 s pass with no new line in the log and no scene waiting to activate (at most 60 s).
void Settle()
{
    int quiet = 0, frames = 0, logs = printed;
    for (; quiet < 300 && frames < 3600 && !StandIn.QuitRequested; frames++)
    {
        StandIn.Step();
        var load = ChangeSceneManager.Instance?.tempAsyncO;
        quiet = printed != logs || load != null && load.progress > 0f && !load.isDone ? 0 : quiet + 1;
        logs = printed;
    }
    Status(frames);
}

// What the command did: where the game is now, the coins saved, the play (its mode, stage, state, score, lives, mobs and
// the tutorial's step, or the menu's background play) and the popup the screen would show (the consent form or the message panel).
static void Status(int frames)
{
    var pop = PopUpManager.Instance;
    var game = UnityEngine.Object.FindObjectOfType<GamePlayManager>(); // not Instance, which would make one
    string play = game == null ? "" : !game.isGamePlayScene ? $", background play: stage {game.mapData_Controller._stage}, {game.mapData_Controller.mobs.Count} mobs"
        : $", {game._gameMode} stage {game._gameStage} {game.State}, score {game.scoreManager.GetScore_1P}, lives {game.scoreManager._life_1p}, {game.mapData_Controller.mobs.Count} mobs"
        + (game._gameMode == GameMode.TutorialMode ? ", step " + TutorialManager.Instance._index : "");
    string open = pop == null ? "" : (pop.popup_PrivacyPolicy && pop.popup_PrivacyPolicy.IsVisible() ? ", open: Popup_PrivacyPolicy" : "")
        + (pop.isPopup ? ", popup: " + pop.viewTextField.text : "");
    Console.WriteLine($"[{SceneManager.GetActiveScene().name}: {frames} frames, {Time.time:0.0} s, {SaveData.coin} coins{play}{open}]");
}
