using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a new empty scene, and the static state of the stand-ins and the scripts
/// reset, as at a new run of the game.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        Host.NewScene();
        PlayerPrefs.DeleteAll();
        BackendConfig.instance = null;
        Config.listAdViews = 0;
        Config.listShowRateDialog = 0;
        MobileAds.appId = null;
        Ad.loads.Clear();
        InterstitialAd.shows.Clear();
        foreach (FieldInfo field in new[] { typeof(AdsManager), typeof(AdmobInitalize), typeof(AdmobTestSplashScript) }
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
        }
    }

    protected static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        return Program.Make(name, parent, tag);
    }

    private static FieldInfo Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    protected static object Read(object target, string name)
    {
        return Field(target, name).GetValue(target);
    }

    /// <summary>Sets a script's fields by name, private ones too, as the inspector does; it has no others.</summary>
    protected static T Inspect<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Field(target, (string)namesAndValues[i])?.SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }

    /// <summary>"Player" at rest height 0.5 with a body and the controller, each Text field given one.</summary>
    protected static MonoBehaviour Player(System.Type controllerType, params object[] namesAndValues)
    {
        GameObject player = Make("Player");
        player.transform.position = new Vector3(0, 0.5f, 0);
        player.AddComponent<Rigidbody>();
        Component controller = player.AddComponent(controllerType);
        foreach (FieldInfo field in controllerType.GetFields().Where(f => f.FieldType == typeof(Text)))
        {
            field.SetValue(controller, Make(field.Name).AddComponent<Text>());
        }
        return (MonoBehaviour)Inspect(controller, namesAndValues);
    }

    protected static T Player<T>(params object[] namesAndValues) where T : MonoBehaviour
    {
        return (T)Player(typeof(T), namesAndValues);
    }

    protected static void Touch(MonoBehaviour player, GameObject other)
    {
        player.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>() ?? other.AddComponent<Collider>());
    }

    protected static void Collide(MonoBehaviour script, string message, string tag)
    {
        script.gameObject.SendMessage(message, new Collision { gameObject = Make(tag, null, tag) });
    }

    /// <summary>A ProgressSceneLoader whose loading view is hidden until it loads.</summary>
    protected static ProgressSceneLoader Loader()
    {
        ProgressSceneLoader loader = Make("Loader").AddComponent<ProgressSceneLoader>();
        loader.loadingView = Make("Loading View");
        loader.loadingView.SetActive(false);
        loader.progressText = Make("Progress").AddComponent<Text>();
        return loader;
    }

    protected static int Sounds(string clip)
    {
        return GameObject.Find("SoundEffectsAudioSource").GetComponent<AudioSource>().played.Count(c => c.name == clip);
    }
}
