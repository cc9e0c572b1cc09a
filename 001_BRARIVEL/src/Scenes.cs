/// <summary>
/// Maps scene IDs to scene names and forwards scene change requests to the SceneChanger singleton.
/// The enum overloads index acsSCENE_LIST by the enum's integer value, so the array order has to
/// stay aligned with ESceneID. The string overload passes any name through without checking it
/// against the list.
/// </summary>
public static class Scenes
{
  /// <summary>
  /// Thirty-four names indexed by (int)ESceneID. Inserting or reordering an entry shifts every
  /// later ID onto the wrong scene; as listed, index 4 gives "battle_2D".
  /// </summary>
  private static readonly string[] acsSCENE_LIST = new string[34]
  {
    "logo",
    "title",
    "home",
    "areamap",
    "battle_2D",
    "stage",
    "coop_lobby",
    "majin_top",
    "majin_rearrange",
    "majin_reinforcement",
    "majin_composition",
    "majin_sell",
    "majin_dictionaly",
    "majin_mylist",
    "majin_exchange",
    "weapon_test",
    "formation_test",
    "shop",
    "gacha",
    "multiplay",
    "mail",
    "areamap_move",
    "deckedit",
    "dummy_battle",
    "reboot",
    "majin_buildup",
    "majin_evolution",
    "majin_limitbreak",
    "sortie",
    "friend",
    "warpgate",
    "mission_movie",
    "special_mission_map",
    "credit"
  };
  /// <summary>
  /// These constants repeat the array entries one for one. Editing one here changes nothing that
  /// Change or GetSceneName return, because both read only the array.
  /// </summary>
  private const string csSCENE_LOGO = "logo";
  private const string csSCENE_TITLE = "title";
  private const string csSCENE_HOME = "home";
  private const string csSCENE_AREAMAP = "areamap";
  private const string csSCENE_BATTLE = "battle_2D";
  private const string csSCENE_STAGE = "stage";
  private const string csSCENE_COOP_LOBBY = "coop_lobby";
  private const string csSCENE_MAJIN_TOP = "majin_top";
  private const string csSCENE_MAJIN_REARRANGE = "majin_rearrange";
  private const string csSCENE_MAJIN_REINFORCEMENT = "majin_reinforcement";
  private const string csSCENE_MAJIN_COMPOSITION = "majin_composition";
  private const string csSCENE_MAJIN_SELL = "majin_sell";
  private const string csSCENE_MAJIN_DICTIONARY = "majin_dictionaly";
  private const string csSCENE_MAJIN_MYLIST = "majin_mylist";
  private const string csSCENE_MAJIN_EXCHANGE = "majin_exchange";
  private const string csSCENE_WEAPON = "weapon_test";
  private const string csSCENE_FORMATION = "formation_test";
  private const string csSCENE_SHOP = "shop";
  private const string csSCENE_GACHA = "gacha";
  private const string csSCENE_MULTIPLAY = "multiplay";
  private const string csSCENE_MAIL = "mail";
  private const string csSCENE_AREAMAP_MOVE = "areamap_move";
  private const string csSCENE_DECKEDIT = "deckedit";
  private const string csSCENE_DUMMY_BUTTLE = "dummy_battle";
  private const string csSCENE_REBOOT = "reboot";
  private const string csSCENE_MAJIN_BUILDUP = "majin_buildup";
  private const string csSCENE_MAJIN_EVOLUTION = "majin_evolution";
  private const string csSCENE_MAJIN_LIMITBREAK = "majin_limitbreak";
  private const string csSCENE_SORTIE = "sortie";
  private const string csSCENE_FRIEND = "friend";
  private const string csSCENE_WARPGATE = "warpgate";
  private const string csSCENE_MISSION_MOVIE = "mission_movie";
  private const string csSCENE_SPECIAL_MISSION_MAP = "special_mission_map";
  private const string csSCENE_CREDIT = "credit";
  public const string OptionKey_FadeOutColor = "0";

  /// <summary>
  /// The enum is cast straight to an array index, so a value below 0 or at 34 or above throws
  /// IndexOutOfRangeException before any request is made. Otherwise it returns whatever Request
  /// reports.
  /// </summary>
  public static bool Change(ESceneID sceneID, System.Collections.Hashtable option = null, bool isCache = false)
  {
    return SceneChanger.Instance.Request(Scenes.acsSCENE_LIST[(int) sceneID], option, isCache);
  }

  /// <summary>
  /// The name table is skipped here, so a mistyped or unknown name reaches SceneChanger unchanged.
  /// </summary>
  public static bool Change(string sceneName, System.Collections.Hashtable option = null, bool isCache = false)
  {
    return SceneChanger.Instance.Request(sceneName, option, isCache);
  }

  /// <summary>
  /// Delegates the back navigation entirely to SceneChanger and returns its result.
  /// </summary>
  public static bool ChangeBack()
  {
    return SceneChanger.Instance.RequestBack();
  }

  /// <summary>
  /// Same lookup as Change but without requesting a scene change, and it throws the same exception
  /// for out-of-range IDs.
  /// </summary>
  public static string GetSceneName(ESceneID sceneID)
  {
    return Scenes.acsSCENE_LIST[(int) sceneID];
  }
}
