// The assets the Unity editor would hold, built in code: the two girls (prefab and face model),
// the balloon prefabs, the word list and blank placeholder art.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

/// <summary>
/// Every call builds new objects and assets and caches nothing, so each scene that calls Girls() or
/// Words() gets its own prefabs and word list.
/// </summary>
public static class Assets
{
    // ---- building blocks ----------------------------------------------------------------

    public static GameObject Go(string name, Transform parent = null, bool rect = false)
    {
        // With rect true the object gets a RectTransform, which Girls uses for each girl root; a
        // null parent leaves it a root object.
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Reads the fields as name, value pairs. Each name must be a string, or the cast throws
        // InvalidCastException. It must also match a field on the component or a base type, or
        // Engine.Set throws MissingFieldException. A trailing name without a value is ignored,
        // e.g. ("a", 1, "b") sets only a.
        for (int i = 0; i + 1 < fields.Length; i += 2) Engine.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Sets the Text's field named text through Engine.Set, which returns the component it was
    /// given, so the new Text comes back to the caller.
    /// </summary>
    public static Text Label(string name, Transform parent = null, string text = "") =>
        Engine.Set(Add<Text>(Go(name, parent)), "text", text);

    public static TextMeshProUGUI Tmp(string name, Transform parent = null) => Add<TextMeshProUGUI>(Go(name, parent));

    /// <summary>Blank placeholder art.</summary>
    public static Texture2D Texture(string name) => new Texture2D(4, 4) { name = name };

    public static AudioClip Clip(string name) => new AudioClip { name = name };

    public static Image Picture(string name, Transform parent, string texture)
    {
        Texture2D tex = Texture(texture);
        // The sprite covers the whole 4×4 placeholder with its pivot at the lower left. The object
        // takes name while the texture takes texture, and Engine.Dump prints that texture name in
        // brackets.
        return Add<Image>(Go(name, parent), "sprite", Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero));
    }

    public static BgController Background()
    {
        GameObject bg = Go("Bg");
        var bgs = Enumerable.Range(1, 3).Select(i => Picture($"Bg{i}", bg.transform, $"bg{i}").gameObject).ToArray();
        // Only Bg1 starts active, which matches BgController.Set(0). Set with another index in
        // 0..2 swaps which one shows, and an index outside that range hides all three.
        bgs[1].SetActive(false);
        bgs[2].SetActive(false);
        return Add<BgController>(bg, "_bgs", bgs);
    }

    // ---- the girls ----------------------------------------------------------------------

    public static GirlsDefine Girls()
    {
        // The one WordList and the four balloon prefabs are shared by both girls. MakePrefab takes
        // each balloon root out of the scene list, so the player loop and Dump skip it and its
        // children.
        WordList words = Words();
        Transform question = Engine.MakePrefab(QuestionBalloon()).transform;
        Transform mini = Engine.MakePrefab(MiniMessageBalloon()).transform;
        Transform formula = Engine.MakePrefab(FormulaBalloon()).transform;
        Transform message = Engine.MakePrefab(MessageBalloon()).transform;
        var girls = new List<GirlsDefine.GirlData>();
        foreach (int n in new[] { 1, 2 })
        {
            // n runs 1 then 2, giving the objects Girl01 and Girl02, the data names girl1 and
            // girl2 and list indexes n - 1.
            GameObject girl = Go($"Girl0{n}", null, true);
            RawImage body = Add<RawImage>(Go("Body", girl.transform));
            // The body is a RawImage child and the four anchors are empty children of the girl.
            // Every field name here must exist on GirlBaseController or one of its base types, or
            // Engine.Set throws.
            Add<GirlBaseController>(girl, "_image", body, "_wordList", words,
                "_prefabQuestion", question, "_prefabMiniMessage", mini, "_prefabFormula", formula, "_prefabMessage", message,
                "_questionAnchor", Go("QuestionAnchor", girl.transform).transform,
                "_miniMessageAnchor", Go("MiniMessageAnchor", girl.transform).transform,
                "_messageAnchor", Go("MessageAnchor", girl.transform).transform,
                "_formulaAnchor", Go("FormulaAnchor", girl.transform).transform);
            GameObject model = Go($"Girl0{n}Model");
            // The model controller first gets its love level table, then ModelParts adds its image
            // children and its face, eye and head definitions built from girl n's textures.
            ModelParts(model, Add<GirlModelController>(model, "_loveLvFace", LoveLvFaces()), n);
            // The girl and her model are both taken out of the scene before they are stored, so
            // neither one runs or shows until it is instantiated.
            girls.Add(new GirlsDefine.GirlData
            {
                _name = $"girl{n}",
                _prefab = Engine.MakePrefab(girl).transform,
                _prefabGirlModel = Engine.MakePrefab(model).transform,
            });
        }
        return Engine.Set(ScriptableObject.CreateInstance<GirlsDefine>(), "_girlDatas", girls);
    }

    /// <summary>The face images and definitions that GirlModelController and GirlSampleController share.</summary>
    public static void ModelParts(GameObject root, Component controller, int girl)
    {
        // Textures are named girl{n}_{part}, e.g. girl 2's smiling face is girl2_face_smile and
        // its hair texture is girl2_face_smile_hair.
        Texture2D Tex(string part) => Texture($"girl{girl}_{part}");
        var faces = new[] { "face_normal", "face_smile", "face_shy" }
            .Select(f => new FaceDefines.FaceData { name = f, front = Tex(f), haircolor = Tex(f + "_hair") }).ToList();
        // Only eye_normal has a colour texture and blink set to true; the other two leave eyeColor
        // unset.
        var eyes = new List<EyeDefines.EyeData>
        {
            new EyeDefines.EyeData { name = "eye_normal", eye = Tex("eye_normal"), eyeColor = Tex("eye_normal_color"), blink = true },
            new EyeDefines.EyeData { name = "eye_smile", eye = Tex("eye_smile"), blink = false },
            new EyeDefines.EyeData { name = "eye_blink", eye = Tex("eye_blink"), blink = false },
        };
        var heads = new[] { "head_normal", "head_ribbon" }.Select(h => new HeadDefines.HeadData { name = h, head = Tex(h) }).ToList();
        Engine.Set(controller, "_faceDefines", Engine.Set(ScriptableObject.CreateInstance<FaceDefines>(), "_faceDatas", faces));
        Engine.Set(controller, "_eyeDefines", Engine.Set(ScriptableObject.CreateInstance<EyeDefines>(), "_eyeDatas", eyes));
        Engine.Set(controller, "_headDefines", Engine.Set(ScriptableObject.CreateInstance<HeadDefines>(), "_headDatas", heads));
        // Each part becomes an Image child and fills the field named by lowering its first letter
        // and adding an underscore, e.g. FaceHaircolor goes to _faceHaircolor. The controller
        // passed in must declare all five of these fields.
        foreach (string part in new[] { "Head", "FaceHaircolor", "FaceFront", "EyeColor", "Eye" })
            Engine.Set(controller, "_" + char.ToLower(part[0]) + part.Substring(1), Add<Image>(Go(part, root.transform)));
        // Both names must match entries in the eye list above.
        Engine.Set(controller, "_eyeDefault", "eye_normal");
        Engine.Set(controller, "_eyeBlink", "eye_blink");
    }

    private static GirlLoveLvFaceDefine LoveLvFaces()
    {
        // The row index is the love level 0 to 5, and the columns are the eye, face and head
        // names, which must match names ModelParts defines. For example, level 4 gives eye_smile,
        // face_smile and head_ribbon; levels 0 and 1 are the same.
        string[,] faces =
        {
            { "eye_normal", "face_normal", "head_normal" },
            { "eye_normal", "face_normal", "head_normal" },
            { "eye_normal", "face_smile", "head_normal" },
            { "eye_smile", "face_smile", "head_normal" },
            { "eye_smile", "face_smile", "head_ribbon" },
            { "eye_smile", "face_shy", "head_ribbon" },
        };
        var list = Enumerable.Range(0, 6).Select(lv => new GirlLoveLvFaceDefine.LoveLvFaceData
            { _lv = lv, _eye = faces[lv, 0], _face = faces[lv, 1], _head = faces[lv, 2] }).ToList();
        return Engine.Set(ScriptableObject.CreateInstance<GirlLoveLvFaceDefine>(), "_loveLvFaces", list);
    }

    // ---- balloons -----------------------------------------------------------------------

    public static GameObject QuestionBalloon()
    {
        GameObject root = Go("QuestionBalloon");
        Add<QuestionController>(root,
            "_trophyGold", Picture("TrophyGold", root.transform, "trophy_gold").gameObject,
            "_trophySilver", Picture("TrophySilver", root.transform, "trophy_silver").gameObject,
            "_trophyBronze", Picture("TrophyBronze", root.transform, "trophy_bronze").gameObject,
            "_textMessage", Label("Text", root.transform));
        return root;
    }

    public static GameObject MiniMessageBalloon()
    {
        GameObject root = Go("MiniMessageBalloon");
        Add<MiniMessageController>(root, "_textMessage", Label("Text", root.transform));
        return root;
    }

    public static GameObject FormulaBalloon()
    {
        GameObject root = Go("FormulaBalloon");
        Add<FormulaBalloonController>(root, "_textFormula", Label("Formula", root.transform), "_textComment", Label("Comment", root.transform));
        return root;
    }

    public static GameObject MessageBalloon()
    {
        GameObject root = Go("MessageBalloon");
        Text text = Label("Text", root.transform);
        // The field gets the HyphenationJpn component added beside the Text on the same child
        // object, not the Text itself.
        Add<MessageBalloonController>(root, "_textMessage", Add<HyphenationJpn>(text.gameObject));
        return root;
    }

    // ---- the word list ------------------------------------------------------------------

    /// <summary>Every list at every index MessageGenerator reads: two lines each.</summary>
    private static readonly (string list, string[][] lines)[] Lines =
    {
        ("_startWord", new[] { new[] { "今日も素数を探そうね！", "準備はいい？はじめるよ！" } }),
        ("_successWord", new[]
        {
            new[] { "2は偶数でただ一つの素数だよ！", "2を見抜くなんてさすがだね！" },
            new[] { "57は3×19、よく見抜いたね！", "57にだまされなかったね！" },
            new[] { "正解！その調子！", "すごい、正解だよ！" },
        }),
        ("_resultFormulaWord", new[]
        {
            new[] { "これは素数だったんだよ。", "1と自分でしか割れない素数だね。" },
            new[] { "0と1は素数じゃないんだよ。", "1は素数に入らないの。" },
            new[] { "57は素数に見えるけど3×19なの。", "57はよくある引っかけだよ。" },
            new[] { "これはカーマイケル数、素数のふりをする数だよ。", "カーマイケル数にはわたしもだまされそう。" },
            new[] { "こうやって素因数分解できるよ。", "かけ算に分けられるから素数じゃないね。" },
        }),
        ("_resultPrimeWord", Levels("素数を見逃しちゃったね。", "素数だったのに、惜しい！")),
        ("_resultNonPrimeWord", Levels("それは素数じゃなかったよ。", "割り切れる数だったね。")),
        ("_resultOtherWord", Levels("また一緒に遊ぼうね。", "次はもっと先まで行こう！")),
        ("_recommendRewardWord", new[] { new[] { "広告を見たら、素数をプレゼントするよ？", "銀の素数、ほしくない？" } }),
        ("_getRewardWord", new[] { new[] { "%like%%number%をあげる%end%", "銀の素数%number%だよ。%like%数にしてね%end%" } }),
        ("_failRewardWord", new[] { new[] { "%like%素数はまた今度ね。", "今回はあげられないの。%like%素数、待っててね。" } }),
        ("_getGoldWord", new[] { new[] { "%like%%number%を金にしたよ%end%", "金の素数%number%だよ。%like%数だね%end%" } }),
        ("_failGoldWord", new[] { new[] { "金にできる素数がまだないの。", "次のゲームで素数を当ててね。" } }),
        ("_likeWord", new[] { new[] { "大好きな", "とっておきの" } }),
        ("_endWord", new[] { new[] { "！", "♪" } }),
    };

    /// <summary>One pair of lines for each love level 0 to 5, warmer as the level rises.</summary>
    private static string[][] Levels(string first, string second)
    {
        // The prefix index is the love level, e.g. level 2 puts あのね、 before both lines. Level 0's
        // prefix is empty, so its lines are the bare text, and the six entries give the six
        // levels.
        string[] calls = { "", "ねえ、", "あのね、", "ふふ、", "えへへ、", "ずっと一緒だよ。" };
        return calls.Select(c => new[] { c + first, c + second }).ToArray();
    }

    public static WordList Words()
    {
        WordList words = ScriptableObject.CreateInstance<WordList>();
        foreach (var (list, lines) in Lines)
            Engine.Set(words, list, lines.Select(l => new WordList.WordData { wordList = l.ToList() }).ToList());
        return words;
    }
}
