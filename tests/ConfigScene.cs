using Stubs;
using UnityEngine;
using UnityEngine.UI;
using static SceneObjects;

// The host's part shared by the config, store, story, achievement and retry tests: the scene objects
// the scripts are wired to, made inside EngineHost.BuildScene as the scene holds them.
sealed class ConfigScene
{
    public readonly User_DATA User;
    public readonly SelectPost Select = Add<SelectPost>("SelectPost");
    public readonly Postrequests Post = Add<Postrequests>("Postrequests");
    public readonly GameObject Loading = Obj("nowLoading", false);
    public readonly LoadingAnimation Fade = Add<LoadingAnimation>("LoadingAnimation");

    public ConfigScene(User_DATA user = null)
    {
        User = user ?? ScriptableObject.CreateInstance<User_DATA>();
        Post.Retry = RetryPopup(Select);
        Fade.FadeIn = Obj("FadeIn", false);
        Fade.Fade = Add<Animator>("Fade");
        Fade._FadeOut = Obj("FadeOut", true);
        Fade.images = new GameObject[0];
    }

    // Buttons: [0] log out, [1] Twitter, [2] Facebook (the order profile_link_Post switches them in).
    public profile_link_Post Link()
    {
        var link = Add<profile_link_Post>("profile_link_Post");
        link._SelectPost = Select; link._User_DATA = User; link.nowLoading = Loading; link.post = Post;
        link.buttons = new[] { Obj("Logout", false), Obj("Twitter", true), Obj("Facebook", true) };
        Select._profile_link_Post = link;
        return link;
    }

    // The achievement screen: the node prefab with the children the script looks up, five medal icons.
    public Achievement_create_node Achievements()
    {
        var load = Add<Achievement_load_json>("Achievement_load_json");
        load._SelectPost = Select; load.nowLoading = Loading; load._LoadingAnimation = Fade; load.post = Post;
        var nodes = load._Achievement_create_node = Add<Achievement_create_node>("Achievement_create_node");
        nodes._Achievement_load_json = load;
        nodes.parent = Obj("Content", true);
        nodes.node_achievment = EngineHost.Prefab("node");
        foreach (var child in new[] { "title", "value_par_max" }) Child<Text>(nodes.node_achievment, child);
        Child<Image>(nodes.node_achievment, "Image");
        nodes.record_icon = Many("medal", 5, n => new Sprite(n));
        nodes.total_medal_text = Many("total", 5, Add<Text>);
        Select._Achievement_load_json = load;
        return nodes;
    }
}
