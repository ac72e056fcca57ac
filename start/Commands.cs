// Typed commands of the start program: each one is a tap or a wait that the player would make on the phone.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Commands
{
    public Scene scene;
    public Commands() { scene = Start(); }

    /// <summary>Starts the game: builds the scene and runs its first frame.</summary>
    public static Scene Start()
    {
        PlayerPrefs.Reload();
        var s = Scene.Build();
        Engine.Run(1f);
        return s;
    }

    public const string Help = @"commands:
  status                     money, level, goals, visitors, what is open
  wait <seconds>             let time pass
  food <table>               tap the food on a table (0..2) to serve it
  coins                      tap the coin box under the tables
  balloon <position>         tap the coin balloon of an item position
  omochi | present           tap the sleeping mascot (after a long absence) or a present (after an ad)
  open <store|chara|story|flyer|level|info|buyCoin>   open a panel
  back                       close the open panel
  item|food2|item2 <id>      in the store: tap an item, a food or a table/room/field upgrade
  buy                        press the buy/set button of the store pop-up
  place <position>           put the chosen item on a field position (0..9)
  popup                      close the pop-up
  ok [story]                 close the level-up pop-up (or press its story button)
  yes | no                   answer the dialog
  story <id> | next          watch a story, turn its page
  chara <id> | share         open a chara in the book, share its manga
  flyer free|buy             hand out flyers to call visitors
  buycoin <0..2>             buy a coin pack
  info review|share|bgm|se|comment
  pause | resume             send the app to the background and back
  restart                    close the app (saving) and start it again
  reset                      delete the save data and start again
  quit";

    /// <summary>Runs one typed line; a number, name or argument the command doesn't take is answered with one line.</summary>
    public string Run(string line)
    {
        try { return run(line); }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException)
        {
            return "'" + line.Trim() + "': that number or name is not one the command takes, or it is missing (help lists them)";
        }
    }

    string run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return string.Empty;
        int arg = parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : 0;
        var s = scene;
        switch (parts[0])
        {
            case "help": return Help;
            case "status": return Status();
            case "wait": Engine.Run(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f); break;
            case "food": return tap(Scene.Get<field_eat>(s.tables[arg], "eat").food.gameObject);
            case "coins": return tap(s.coinBox.gameObject);
            case "omochi": return tap(s.omochi.gameObject);
            case "present": return tap(s.present.gameObject);
            case "balloon": return tap(Scene.Get<field_itemPosCoinBox>(s.positions[arg], "coinBoxBalloon").gameObject);
            case "open": if (parts[1] == "store") return click(s.storeBtn); s.panels.show((panelName)Enum.Parse(typeof(panelName), parts[1])); break;
            case "back": return openPanel() == null ? "no panel is open" : click(openPanel().backBtn);
            case "item": return click(s.store.itemPrefab[arg].btn);
            case "food2": return click(s.store.foodPrefab[arg].btn);
            case "item2": return click(s.store.itemPrefab2[arg].btn);
            case "buy": return buyButton();
            case "place": return tap(s.positions[arg].gameObject);
            case "popup": return click(s.popUp.btn);
            case "ok": return click(parts.Length > 1 && parts[1] == "story" ? s.levelUpPopUp.storyBtn : s.levelUpPopUp.close);
            case "yes": return click(s.yesNo.Ybtn);
            case "no": return click(s.yesNo.NBtn);
            case "story": return click(s.storyPanel.storyPrefab[arg].btn);
            case "next": return click(Scene.Get<Button>(s.storyBord, "nextBtn"));
            case "chara": return click(s.charaPanel.charaPrefab[arg].btn);
            case "share": return click(Scene.Get<Button>(Scene.Get<createCharaPopUp>(s.charaPanel, "popUp"), "shareBtn"));
            case "flyer": return click(Scene.Get<Button>(s.flyerPanel, parts[1] == "free" ? "freeBtn" : "buyBtn"));
            case "buycoin": return click(Scene.Get<buyCoinContent[]>(s.buyCoinPanel, "buyCoinContents")[arg].btn);
            case "info":
                var names = new[] { "bgm", "se", "comment" };
                int k = Array.IndexOf(names, parts[1]);
                return click(k >= 0 ? Scene.Get<Button[]>(s.infoPanel, "controlBtn")[k] : Scene.Get<Button>(s.infoPanel, parts[1] == "review" ? "appStoreUrlBtn" : "shareBtn"));
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); Engine.Tick(0.02f); break;
            case "restart": Engine.Pause(true); Engine.Reset(); scene = Start(); break;
            case "reset": s.data.resetSaveData(); PlayerPrefs.DeleteKey(dataManager.versionNamePrfx); Engine.Reset(); scene = Start(); break;
            default: return "unknown command: " + parts[0] + " (help lists them)";
        }
        return Engine.frameCount > 0 ? shown() : string.Empty;
    }

    string tap(GameObject g)
    {
        string res = EventSystem.Click(g) ? string.Empty : g.name + " can't be tapped now\n";
        Engine.Tick(0.02f);
        return res + shown();
    }
    string click(Button b)
    {
        string res = b.Click() ? string.Empty : b.name + " can't be pressed now\n";
        Engine.Tick(0.02f);
        return res + shown();
    }
    string buyButton()
    {
        var inner = Scene.Get<GameObject>(scene.popUp, "inner");
        if (!inner.activeInHierarchy || inner.transform.childCount == 0) return "no pop-up is open";
        var c = inner.transform.GetChild(0).gameObject;
        var btn = c.GetComponent<createItemPopUp>()?.buyBtn ?? c.GetComponent<createItemPopUpFor2>()?.buyBtn ?? c.GetComponent<popUpContents>().btn;
        return click(btn);
    }
    menuPanel openPanel()
    {
        var name = scene.panels.nowOpenPage;
        if (name == panelName.empty) return null;
        return new menuPanel[] { scene.store, scene.charaPanel, scene.storyPanel, scene.flyerPanel, scene.levelPanel, scene.infoPanel, scene.buyCoinPanel }
            .First(p => Scene.Get<panelName>(p, "myPanelName") == name);
    }

    /// <summary>What is on screen now: dialogs, pop-ups and the story page.</summary>
    string shown()
    {
        var s = scene;
        var sb = new StringBuilder();
        if (s.yesNo.wrap.activeSelf) sb.AppendLine("[dialog] " + s.yesNo.mainTxt.text.Replace("\n", " ") + "  (yes: " + s.yesNo.YbtnTxt.text + (s.yesNo.NBtn.gameObject.activeSelf ? ", no: " + s.yesNo.NbtnTxt.text : "") + ")");
        if (s.popUp.gameObject.activeSelf)
        {
            var inner = Scene.Get<GameObject>(s.popUp, "inner");
            if (inner.transform.childCount > 0)
            {
                var c = inner.transform.GetChild(0).gameObject;
                sb.AppendLine("[pop-up] " + string.Join(" / ", c.transform.Cast<Transform>().Select(x => x.GetComponent<Text>()).Where(x => x != null && x.gameObject.activeSelf && x.text != "").Select(x => x.text.Replace("\n", " "))));
            }
        }
        if (s.storyBord.gameObject.activeInHierarchy)
            sb.AppendLine("[story] " + Scene.Get<Text>(s.storyBord, "titleTxt").text + " page " + Scene.Get<Text>(s.storyBord, "pageTxt").text);
        if (s.levelUpPopUp.gameObject.activeSelf) sb.AppendLine("[level up] " + s.levelUpPopUp.clearGoalTxt.text + " " + string.Join(" ", s.levelUpPopUp.showGoalTxt.Where(x => x.gameObject.activeSelf).Select(x => x.text)));
        return sb.ToString().TrimEnd();
    }

    public string Status()
    {
        var s = scene;
        var save = s.data.saveObj;
        var sb = new StringBuilder();
        sb.AppendLine(string.Format("money {0:#,0} (shown {1})  level {2}  tables {3}  visitors {4}", save.money, s.moneyTxt.text, save.nowLevel, save.tableCount, s.field.nowCharaCount));
        sb.AppendLine("goals: " + string.Join(", ", save.levelGoalCount.Select(g => string.Format("{0} {1}/{2}", (levelDataGoal)g.Key, g.Value, s.data.levelState.param[save.levelAryIndex[g.Key]].count))));
        sb.AppendLine("room: " + (Scene.Get<SpriteRenderer>(s.itemManager2, "room").sprite?.name ?? "-"));
        sb.AppendLine(string.Format("field size: {0} (camera zoom up to {1})", save.moveAndZoom, Scene.Get<float>(s.cameraMove, "maxZoom")));
        sb.AppendLine("food on tables: " + string.Join(" ", s.tables.Where(t => t.gameObject.activeSelf).Select(t => t.getEatCount())));
        sb.AppendLine("items: " + string.Join(", ", save.itemSituation.Select(i => s.data.itemState.param[i.Key].name + " " + i.Value)) +
            "  placed: " + string.Join(", ", save.hasItemPos.Select(p => "pos" + p.Key + "=" + s.data.itemState.param[p.Value].name)));
        sb.AppendLine("charas met: " + save.hasChara.Count + "  stories: " + save.hasStory.Count + "  flyer tickets: " + save.buyFlyerCount + "  tutorial: " + (save.hasTutorial ? "on" : "done"));
        sb.AppendLine(string.Format("sound: bgm {0}, se {1}  comments {2}  banner ad {3}", s.sound.onBgm ? "on" : "off", s.sound.onSe ? "on" : "off",
            commentManager.instance.onComment ? "on" : "off", admobManager.instance.isShowBanner ? "shown" : "hidden"));
        sb.Append("open panel: " + s.panels.nowOpenPage);
        var shownNow = shown();
        return sb.ToString() + (shownNow.Length > 0 ? "\n" + shownNow : "");
    }
}
