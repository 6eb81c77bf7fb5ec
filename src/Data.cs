/*
 * Holds the game's static state (current level, highest level, gold, experience, a gold
 * multiplier) and JSON tables read from text assets under the Resources path "data/". Each table
 * is loaded into a static dictionary the first time a lookup finds it empty, so callers never need
 * to load anything first. Lookups then read one field from the matching row, or log an error and
 * return a fallback value. GetGoldForLevel and GetNameForLevel share the same table. Store prices
 * can be changed in memory by SetAnimalPrice once GetAnimalPrice has filled that table.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
public class Data
{
    //游戏等级
    public static int level =1;
    //游戏历史最高等级
    public static int endLevel =1;
    //产金珠数目
    public static float goldNum;
    //经验点
    public static float experience;
    //是否双倍
    public static int IsDouble = 1;
    //通过等级获取名称和产出
    public static Dictionary<int, JsonData> levelAndGold = new Dictionary<int, JsonData>();
    //通过 用户当前等级和经验 经验上限
    public static Dictionary<int, JsonData> levelAndExp = new Dictionary<int, JsonData>();
    //通过 游戏等级获取 升级所需经验
    public static Dictionary<int, JsonData> gameLevelAndExp = new Dictionary<int, JsonData>();

    public static List<JsonData> animalList = new List<JsonData>();
    public static Dictionary<string, JsonData> IdAndPrice = new Dictionary<string, JsonData>();
    /// <summary>
    /// 成就数据
    /// </summary>
    public static Dictionary<int, JsonData> CjData = new Dictionary<int, JsonData>();
    /// <summary>
    /// 语言数据
    /// </summary>
    public static Dictionary<string, JsonData> dataDic = new Dictionary<string, JsonData>();
    public static void GoldCalculate(float count)
    {
        goldNum += count;
    }
    public static void ExperCalculate(float count)
    {
        experience += count;
    }
    public static float GetGoldForLevel(int _level)
    {
        // Loading happens only while the dictionary is empty, so the asset is parsed once; a file
        // with no rows leaves it empty and is read again on every call.
        if (levelAndGold.Count < 1)
        {
            InitDic(levelAndGold, "gold", "animal_level");
        }
        if (levelAndGold.ContainsKey(_level))
        {
            // A row whose "output" is "5", with IsDouble at 2, gives 10.
            return float.Parse(levelAndGold[_level]["output"].ToString()) * IsDouble;
        }
        Debug.LogError("通过等级获取要生产时的金币个数出错,等级:" + _level);
        // An unknown level logs an error and counts as producing 1.
        return 1;
    }
    public static string GetNameForLevel(int _level)
    {
        if (levelAndGold.Count < 1)
        {
            InitDic(levelAndGold, "gold", "animal_level");
        }
        if (levelAndGold.ContainsKey(_level))
        {
            // Returns the "name" field when SetCtrl.Instance.toggol3 is on, otherwise
            // "local_name".
            return SetCtrl.Instance.toggol3.isOn ? levelAndGold[_level]["name"].ToString() : levelAndGold[_level]["local_name"].ToString();
        }
        Debug.LogError("通过等级获取要生产时的金币个数出错,等级:" + _level);
        return "错误 Data.cs 54行";
    }
    /// <summary>
    /// 通过等级获取经验上限
    /// </summary>
    public static int GetExperForLevel(int _level)
    {
        if (levelAndExp.Count < 1)
        {
            InitDic(levelAndExp, "exper", "group");
        }
        if (levelAndExp.ContainsKey(_level))
        {
            return int.Parse(levelAndExp[_level]["exp"].ToString());
        }
        Debug.LogError("通过等级或取经验失败,等级:" + _level);
        return 1;
    }
    /// <summary>
    /// Looks up the static level field, not a parameter, in the table keyed by each row's "level"
    /// value.
    /// </summary>
    public static int GetAllExpForGameLevel()
    {
        if(gameLevelAndExp.Count<1)
        {
            InitDic(gameLevelAndExp, "level", "level");
        }
        if(gameLevelAndExp.ContainsKey(level))
        {
             return int.Parse(gameLevelAndExp[level]["exp"].ToString());
        }
        Debug.LogError("通过等级或取经验失败,等级:" + level);
        return 1;
    }
    /// <summary>
    /// 在商城中通过id获取物品初始价格
    /// </summary>
    public static string GetAnimalPrice(string id)
    {
        if (IdAndPrice.Count < 1)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("data/store");
            JsonData jd = JsonMapper.ToObject(textAsset.text);
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData json = jd[i];
                // Rows are keyed by "goods_id"; if an id repeats, the later row replaces the
                // earlier one.
                IdAndPrice[json["goods_id"].ToString()] = json;
            }
        }
        if (IdAndPrice.ContainsKey(id))
        {
            return IdAndPrice[id]["price"].ToString();
        }
        Debug.LogError("在商城中通过id获取物品初始价格错误,id:" + id);
        // Unknown ids give the string "0" rather than null.
        return 0.ToString();
    }
    /// <summary>
    /// Does not load the store table itself, so it has no effect until GetAnimalPrice has filled
    /// IdAndPrice, and unknown ids are ignored.
    /// </summary>
    public static void SetAnimalPrice(string id, int goldCount)
    {
        if (IdAndPrice.ContainsKey(id) == true)
        {
            JsonData jd = IdAndPrice[id];
            // JsonData is a reference type, so this changes the stored row that later
            // GetAnimalPrice calls read.
            jd["price"] = goldCount;
            IdAndPrice[id] = jd;
        }
    }
    public static void GetAnimalData()
    {
        // Unlike the other loaders, this one clears and rereads the file on every call.
        animalList.Clear();
        TextAsset textAsset = Resources.Load<TextAsset>("data/gold");
        JsonData jd = JsonMapper.ToObject(textAsset.text);
        for (int i = 0; i < jd.Count; i++)
        {
            animalList.Add(jd[i]);
        }
    }
    public static void GetCJData()
    {
        if (CjData.Count < 1)
        {
            InitDic(CjData, "achievement", "id");
        }
    }
    public static void GetLanguageData()
    {
        if (dataDic.Count < 1)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("data/language");
            JsonData jd = JsonMapper.ToObject(textAsset.text);
			for (int i = 0; i < jd.Count; i++)
			{
            	JsonData json = jd[i];
                dataDic[json["id"].ToString()] = json;
            }
        }
    }
    /// <summary>
    /// 将数据存到字典中
    /// </summary>
    private static void InitDic(Dictionary<int, JsonData> dic, string name, string type)
    {
        TextAsset textAsset = Resources.Load<TextAsset>("data/" + name);
        JsonData jd = JsonMapper.ToObject(textAsset.text);
        for (int i = 0; i < jd.Count; i++)
        {
            JsonData json = jd[i];
            // Keys come from parsing the given field as an int; a value that is not an integer
            // makes int.Parse throw, and duplicate keys keep the last row.
            dic[int.Parse(json[type].ToString())] = json;
        }
    }
}
