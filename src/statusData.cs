using System.Collections.Generic;
using UnityEngine;

/// <summary>アイテム1 (場に置くおもちゃ) のパラメーター</summary>
public class status_item : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public string spriteImg;
        public int price;
        public int money;
        public int inOrOut; //1:室内 2:室外
        public int[] playCharaID;
    }
}

/// <summary>アイテム2 (テーブル、部屋、敷地拡張) のパラメーター</summary>
public class status_itemFor2 : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public string spriteImg;
        public string spriteImgIcon;
        public int price;
        public int type; //1:テーブル 2:部屋 3:敷地拡張
        public int count;
    }
}

/// <summary>キャラのパラメーター</summary>
public class status_chara : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public int money;
    }
}

/// <summary>キャラの画像とアニメーション</summary>
public class chara_spriteData : ScriptableObject
{
    public List<Param> chara = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public string idleImgName;
        public string[] walkImgName;
        public float walkAnimeSpeed;
        public string[] eatImgName;
        public float eatAnimeSpeed;
        public int eatMaxIntervalCount;
        public float eatInterval;
        public string[] playImgName;
        public float playAnimeSpeed;
        public int playMaxIntervalCount;
        public float playInterval;
    }
}

/// <summary>最初のキャラがアイテムで遊ぶ画像 (アイテムID順)</summary>
public class defaultCharaPlaySprite : ScriptableObject
{
    public List<Param> play = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public string[] spriteImgName;
        public float playAnimeSpeed;
        public int playMaxIntervalCount;
        public float playInterval;
    }
}

/// <summary>たべもののパラメーター</summary>
public class status_food : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public string foodImgName;
        public string foodEmptyImg;
        public int price;
        public int money;
    }
}

/// <summary>ストーリー (漫画のページ)</summary>
public class osumousan_main : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public string title;
        public string[] page;
    }
}

/// <summary>レベルの目標。completeの行までがそのレベルの目標</summary>
public class status_level : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int level;
        public levelDataGoal goal;
        public int count;
        public levelDataGoal[] release;
        public int[] release_count;
    }
}
