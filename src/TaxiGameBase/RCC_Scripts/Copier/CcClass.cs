/*
 * Bridges Unity to a static Android Java class for ads, toasts, floating windows, payment and app
 * exit, each wrapper making one static call through AndroidJavaClass. CreateInstance makes a
 * single persistent GameObject carrying this component, whose Update sends Back-key presses to the
 * exit call. Ad overloads that take an ad_logic index go through can_show_ad, which rolls a
 * percentage against a table row chosen by control_num. Rewarded videos pass a VideoRewardListener
 * proxy so the Java side can run a C# callback when a video finishes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class CcClass : MonoBehaviour
{
    public static string DAILY_REWARD_GIVED = "DAILY_REWARD_GIVED";
    public static string VIDEO_REWARD_GIVE_COUNT = "VIDEO_REWARD_GIVE_COUNT";

    string[] control_game_obj_names = new string[] {
                                                    "Shop_001",
    };


    public static int control_num = -1;

    /// <summary>
    /// Any failure of the Java call, including running off Android, is swallowed and treated as a
    /// new day.
    /// </summary>
    public bool checkNewDay()
    {
        try {
            AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
            return jc1.CallStatic<bool>("checkNewDay");
        } catch (Exception)
        {

        }
        return true;
    }

    long old_time = 0;

    // Use this for initialization

    public void Start()
    {
    }

    public void post_show_toast(string msg)
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_toast", msg);
    }

    public void rewardFailed(string which_reward)
    {
        if (which_reward.Equals("9"))
        {
            Debug.LogError("用户取消奖励... " + which_reward);
        }
    }

    public void giveReward(string which_reward)
    {
        if (which_reward.Equals("9"))
        {
            Debug.LogError("给用户奖励... " + which_reward);
        }
    }
    public void on_app_exit()
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("on_app_exit");
    }


    public static CcClass mInstance;
    /// <summary>
    /// Does nothing while mInstance is set, and the created object survives scene loads.
    /// </summary>
    public static void CreateInstance()
    {
        if (mInstance == null)
        {
            GameObject obj = new GameObject("CcClass");
            mInstance = obj.AddComponent<CcClass>();
            DontDestroyOnLoad(obj);
        }
    }

    public static void post_show_video(Action reward, long delay_time)
    {
        VideoRewardListener listener = new VideoRewardListener(reward);
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_video", listener, delay_time);
    }


    private bool isDebug = false;




    /// <summary>
    /// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. With old_time 1000 and
    /// now 1500, a delay of 300 passes and old_time becomes 1500, while a delay of 600 fails and
    /// leaves old_time unchanged.
    /// </summary>
    private bool delay_time_method(long delay_time)
    {
        long this_time = DateTime.Now.Ticks / 10000;
        if (this_time - old_time > delay_time)
        {
            old_time = this_time;
            return true;
        }
        return false;
    }


    void showLog(string msg)
    {
        isDebug = true;
        if (isDebug)
        {
            Debug.LogError(msg);
        }
    }


    public void get_control_num()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        Debug.logger.logEnabled = true;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            on_app_exit();
        }
        // While control_num stays -1, each frame schedules get_control_num two seconds later.
        if (control_num == -1)
        {
            this.Invoke("get_control_num", 2.0f);
        }
    }


    void set_obj_disable(string obj_path)
    {
        GameObject obj = GameObject.Find(obj_path);
        if (obj != null)
        {
            obj.SetActive(false);
        }
    }

    public static void show_jump_float_windows()
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_float_windows");
    }
    public void close_jump_float_windows()
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_close_float_windows");
    }


    public static void post_show_video(int video_ad_type, long delay_time)
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_video", video_ad_type, delay_time);
    }

    public static void post_show_inter(int video_ad_type, long delay_time)
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_inter", video_ad_type, delay_time);
    }

    public static void post_show_banner(int video_ad_type, long delay_time)
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("post_show_banner", video_ad_type, delay_time);
    }







    // 封装具体游戏里的
    private static int[][] ad_logic = {
        new int[]{
            100, // 启动界面展示视频广告    0
            100, // 商店界面  下载得金币    1
            100, // 每日奖励界面  下载得金币  2
            100, // 结果界面双倍奖励  开视频   3
        },

    };



    /// <summary>
    /// Checks can_show_ad with the static control_num, then calls the overload that shows without a
    /// check.
    /// </summary>
    public static void post_show_video(int video_ad_type, long delay_time, int ad_logic)
    {
        if (can_show_ad(control_num, ad_logic))
        {
            post_show_video(video_ad_type, delay_time);
        }
    }


    /// <summary>
    /// System.Random.Next(0, 100) gives 0 to 99, so an entry of 100 always allows the ad and 0
    /// never does. With control_num at -1, or any other index out of range, the lookup throws, the
    /// catch logs it and the default true is returned.
    /// </summary>
    static bool can_show_ad(int ad_control_num, int ad_logic)
    {
        bool bool_can_show_ad = true;
        try
        {
            bool_can_show_ad = (new System.Random().Next(0, 100) < CcClass.ad_logic[ad_control_num][ad_logic]);
        }
        catch (Exception)
        {
            Debug.LogError("出异常了...  can_show_ad ");
        }
        return bool_can_show_ad;

    }


    public static void post_show_inter(int inter_ad_type, long delay_time, int ad_logic)
    {

        if (can_show_ad(control_num, ad_logic))
        {
            post_show_inter(inter_ad_type, delay_time);
        }
    }

    // 封装一些 组件方法
    public static void NutDBG_getTheButtonScript(GameObject the_gameObject)
    {
        // Logs each persistent onClick listener as target.method; throws if the object has no
        // Button.
        Button.ButtonClickedEvent theclickEvent = the_gameObject.GetComponent<Button>().onClick;
        for (int i = 0; i < theclickEvent.GetPersistentEventCount(); i++)
        {
            Debug.Log("Ugui_getTheButtonScript-->" + theclickEvent.GetPersistentTarget(i) + "." + theclickEvent.GetPersistentMethodName(i));
        }
    }





    // 测试用的
    public static bool getStatre()
    {
        return true;
    }


    public static void do_pay(string product_key)
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("do_pay", product_key);

    }

    public static void exit()
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.gamecontrol.GameManager");
        jc1.CallStatic("on_app_exit");
    }

}


/// <summary>
/// Proxy for the Java RewardListener interface. The Java side calls ShowVideoComplete by name,
/// which runs the stored reward action.
/// </summary>
class VideoRewardListener : AndroidJavaProxy
{
    Action action;
    /// <summary>
    /// 只管给奖励
    /// </summary>
    public VideoRewardListener(Action action) : base("com.gamecontrol.RewardListener")
    {
        this.action = action;
    }
    public void ShowVideoComplete()
    {
        action();
    }
}
