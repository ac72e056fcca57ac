/*
 * Places three Android icon ads in a column at the right edge of the screen and controls them
 * through static calls on a Java plugin class. adInit scales the sizes to the screen width, calls
 * gameFeatInt to fetch the current activity and initialize the plugin, then positions and loads
 * the icons. The pause handler and the other public methods use the plugin and activity fields, so
 * adInit must run first.
 */
using UnityEngine;



public class otherAdManager : MonoBehaviour
{
    AndroidJavaClass plugin; //GameFeatPluginクラスのインスタンスです
    AndroidJavaClass unityPlayer;　//Unity側から、Android側のコードを呼び出すためのクラスです
    AndroidJavaClass gfAppController;//課金機能のクラスです
    AndroidJavaObject activity; //Androidのアクティビティのインスタンスです

    // アイコンの表示開始地点の y 軸座標 (次のアイコンはこの座標を基準に計算されます)
    int gameFeatIconYOffset;
    // アイコンの表示開始地点の x 軸座標
    int gameFeatIconStartX;
    // 1 つ目のアイコンの表示開始地点の y 軸座標
    int gameFeatIconY;
    // アイコンのサイズ (単位 pixel)
    int gameFeatIconSizeXY = 140;
    // アイコンの右端から画面端までの距離 (単位 pixel)
    int gameFeatMarginRight = 30;
    // 一番上に表示されるアイコンの開始地点の Y 軸座標
    int gameFeatIconStartY = 175;



    void Awake()
    {

    }



    public void adInit()
    {

        //端末のサイズが1980x1080(iPhone8plus)より小さかったら、Iconのサイズやマージンを調整する
        if (Screen.width < 1980f)
        {
            // Example: a 1080-pixel-wide screen gives x ≈ 0.545, so size 140 becomes 76, margin 30
            // becomes 16 and start Y 175 becomes 95, while the offset stays 0. Screens 1980 or
            // wider keep the defaults.
            float x = Screen.width / 1980f;
            gameFeatIconSizeXY = Mathf.FloorToInt(gameFeatIconSizeXY * x);//バナーサイズ
            gameFeatIconYOffset = Mathf.FloorToInt(gameFeatIconYOffset * x);
            gameFeatMarginRight = Mathf.FloorToInt(gameFeatMarginRight * x);
            gameFeatIconStartY = Mathf.FloorToInt(gameFeatIconStartY * x);
        }

        //バナー表示位置
        gameFeatIconStartX = Screen.width - gameFeatIconSizeXY - gameFeatMarginRight;

        // Must run before setIconAd because it assigns plugin and activity.
        gameFeatInt();

        // Each += updates gameFeatIconY and passes the new value, so the icons stack downward.
        // With the 1080-wide numbers, Y is 95, then 171, then 247, all at x = 1080 − 76 − 16 =
        // 988.
        plugin.CallStatic("setIconAd", activity, gameFeatIconSizeXY, gameFeatIconSizeXY, gameFeatIconStartX, gameFeatIconY += gameFeatIconStartY + gameFeatIconYOffset);
        plugin.CallStatic("setIconAd", activity, gameFeatIconSizeXY, gameFeatIconSizeXY, gameFeatIconStartX, gameFeatIconY += gameFeatIconYOffset + gameFeatIconSizeXY);
        plugin.CallStatic("setIconAd", activity, gameFeatIconSizeXY, gameFeatIconSizeXY, gameFeatIconStartX, gameFeatIconY += gameFeatIconYOffset + gameFeatIconSizeXY);

        plugin.CallStatic("loadIconAd", activity);
    }






    void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background stops the icon ads; coming back re-reads the activity and
        // initializes the plugin again.
        if (pauseStatus)
        {
            //アプリがバックグラウンドに遷移した時に呼ばれる
            plugin.CallStatic("stopIconAd", activity);
        }
        else {
            //アプリがフォアグラウンドに遷移した時に呼ばれる
            gameFeatInt();
        }
    }



    // GameFeat課金プラグイン初期化処理
    void gameFeatInt()
    {
        // The current activity is looked up on every call, so a resumed app gets a fresh
        // reference.
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");


        //課金を有効 isSandbox：課金のテスト環境を利用時に'true'
        plugin.CallStatic("activateGF", activity, false, true, false);

        //バナーに課金アシストボタン/アイコンテキストを表示 (表示時に'true')
        plugin.CallStatic("setIconTextDisplay", activity, false);

        //バナー広告の初期化（インフォメーションIDは必要ない
        plugin.CallStatic("initIconAd", activity);
    }





    // GameFeat課金アシストアイコン表示/非表示処理
    public void gameFeatIconSetActive(bool isShow)
    {
        if (isShow)
        {
            plugin.CallStatic("visibleIconAd", activity);
        }
        else {
            plugin.CallStatic("invisibleIconAd", activity);
        }
    }



    public void showWall()
    {

        // A new controller object is created on each call and shown on the activity stored by
        // gameFeatInt.
        AndroidJavaObject gfApp = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
        gfApp.Call("show", activity);

    }


}
