// The host's part that the Unity player plays: it loads the scene, built here in code with blank
// placeholders and no art, and turns the lines typed on standard input into taps, drags, rubs,
// clicks and waits (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    // Fields whose objects the scene starts with hidden, until a script shows them.
    static readonly string[] hidden = ("moreAppsIcon2 moreAppsIcon3 face_Changed hair_Changed dress_Changed shoes_Changed umbrella hands levelCompleteBtn " +
        "gridDoneBtn endScreen openGiftBox gifts subBars subBarDoneBtn milkBottlePouring handMilk handSugar coffeeDoneBtn endPanel " +
        "colour cream pattern sticker straw mainCoffee1Colour mainCoffee2Colour").Split(' ');

    public static void Main()
    {
        Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>
    /// Loads the scene anew and runs its first frame, which opens the main menu.
    /// </summary>
    public static void Load()
    {
        Player.Reset();
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        canvas.AddComponent<Canvas>();
        Fill(canvas.AddComponent<GameManager>());
        Fill(canvas.AddComponent<SoundManager>());
        DressUp dressUp = Menu<DressUp>(canvas, GameManager.GameState.DressUp);
        CoffeeScene coffeeScene = Menu<CoffeeScene>(canvas, GameManager.GameState.CoffeeScene);
        canvas.AddComponent<MenuManager>().menus = new BaseMenu[]
        {
            Menu<MainMenu>(canvas, GameManager.GameState.MainMenu), dressUp, coffeeScene,
            Menu<BaseMenu>(canvas, GameManager.GameState.StoryLineScreen),
            Menu<BaseMenu>(canvas, GameManager.GameState.Store),
            Menu<BaseMenu>(canvas, GameManager.GameState.MapScreen)
        };

        // The grid: remover and comb rub the face and hair, the rest are dropped on the model.
        GameObject model = Child(dressUp.gameObject, "model");
        Object.Destroy(dressUp.makeupRemover.gameObject);
        dressUp.makeupRemover = dressUp.gridItems[0].gameObject.AddComponent<Image>();
        for (int i = 0; i < dressUp.gridItems.Length; i++)
        {
            InteractableItem item = dressUp.gridItems[i];
            item.enabled = i == 0;
            item.itemDropBase = model;
            if (i < 2)
            {
                item.actionOnItem = InteractableItem.ActionOnItem.DragRubExit;
                item.itemToRub = i == 0 ? dressUp.face : dressUp.hair;
                item.timeToCompleteRubbing = 0.1f;
                item.barFiller = Child(item.gameObject, "barFiller");
                item.barFiller.SetActive(false);
                Child(item.barFiller, "fill").AddComponent<Image>().fillAmount = 0f;
            }
        }
        InteractableItem opener = Child(dressUp.gameObject, "subMenuBtn").AddComponent<InteractableItem>();
        opener.gameObject.AddComponent<Button>();
        opener.actionOnItem = InteractableItem.ActionOnItem.DragSubMenuAppear;
        opener.subItemHolder = ((Component)Placeholder(typeof(TransitionMove), "subMenu", dressUp, false)).gameObject;
        foreach (GameObject lockBtn in dressUp.lockBtns.Concat(coffeeScene.lockBtns))
        {
            Child(lockBtn, lockBtn.name + "Btn");
        }

        // The coffee: milk and sugar are dropped on SugarCollider.
        Child(coffeeScene.milkBottlePouring, "milk");
        Points(coffeeScene.milkBottlePouring.AddComponent<TransitionMove>());
        Child(coffeeScene.gameObject, "MilkBottle").AddComponent<CoffeeSceneItems>();
        GameObject sugar = Child(coffeeScene.gameObject, "Sugar");
        sugar.AddComponent<CoffeeSceneItems>();
        sugar.AddComponent<TransitionScale>().startScale = Vector3.one;
        sugar.GetComponent<TransitionScale>().endScale = Vector3.zero;
        Child(coffeeScene.gameObject, "SugarCollider");
        foreach (GameObject bar in coffeeScene.subBars)
        {
            bar.AddComponent<TransitionScale>().playOnEnable = true;
        }
        Player.Run(0f);
    }

    static T Menu<T>(GameObject canvas, GameManager.GameState state) where T : BaseMenu
    {
        GameObject menu = Child(canvas, state.ToString());
        menu.SetActive(false);
        T component = menu.AddComponent<T>();
        component.state = state;
        Fill(component);
        return component;
    }

    /// <summary>
    /// Gives every field that the inspector would set a blank placeholder named after it.
    /// </summary>
    static void Fill(MonoBehaviour owner)
    {
        foreach (FieldInfo field in owner.GetType().GetFields().Where(item => item.Name != "lockBtnClicked"))
        {
            Type type = field.FieldType;
            bool hide = hidden.Contains(field.Name);
            if (type.IsArray)
            {
                int length = field.Name == "gifts" ? 4 : new[] { "gridItems", "hands", "subBars" }.Contains(field.Name) ? 5 : 3;
                Array items = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++)
                {
                    items.SetValue(Placeholder(type.GetElementType(), field.Name + i, owner, hide), i);
                }
                field.SetValue(owner, items);
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                field.SetValue(owner, Placeholder(type, field.Name, owner, hide));
            }
            else if (type == typeof(string))
            {
                field.SetValue(owner, field.Name);
            }
        }
    }

    static Object Placeholder(Type type, string name, Component owner, bool hide)
    {
        if (type == typeof(Sprite) || type == typeof(AudioClip))
        {
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject item = Child(owner.gameObject, name);
        item.SetActive(!hide);
        if (type == typeof(GameObject))
        {
            item.AddComponent<Image>();
            return item;
        }
        if (type == typeof(UITextTypeWriter))
        {
            item.AddComponent<Text>();
        }
        Component component = item.AddComponent(type);
        if (component is TransitionMove move)
        {
            Points(move);
        }
        return component;
    }

    static void Points(TransitionMove move)
    {
        move.startPoint = new Vector3(0f, -600f, 0f);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Plays one typed line; a line that names no such command, object, class or method is
    /// answered with one line that says so. Each line ends with a frame, as the game runs on.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return;
                case "tap":
                    Tap(words);
                    break;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]), 0f);
                    break;
                case "rub":
                    Drag(Find(words[1]), Find(words[2]), Number(words[3]));
                    break;
                case "click":
                    GameObject item = Find(words[1]);
                    foreach (IPointerClickHandler handler in Handlers<IPointerClickHandler>(item, "clicked"))
                    {
                        handler.OnPointerClick(new PointerEventData());
                    }
                    break;
                case "wait":
                    Player.Run(Number(words[1]));
                    return;
                case "look":
                    Look(Object.FindObjectOfType<BaseMenu>().transform, "");
                    break;
                default:
                    Console.WriteLine("no such command: " + words[0] + " (tap, drag, rub, click, wait, look)");
                    return;
            }
            Player.Run(0f);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("error in " + words[1] + ": " + e.InnerException.Message);
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(e is IndexOutOfRangeException ? "missing words: " + line : e.Message);
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A button's OnClick: the public method of the live component of that class.
    /// </summary>
    static void Tap(string[] words)
    {
        string[] name = words[1].Split('.');
        Type type = typeof(BaseMenu).Assembly.GetType(name[0]);
        Object target = type == null ? null : Object.FindObjectOfType(type);
        MethodInfo method = target == null ? null : type.GetMethod(name.Last());
        if (method == null || name.Length != 2)
        {
            throw new ArgumentException("no such class or method on screen: " + string.Join(".", name));
        }
        object[] arguments = method.GetParameters().Select(parameter =>
            parameter.ParameterType == typeof(int) ? int.Parse(words[2]) :
            parameter.ParameterType.IsEnum ? Enum.Parse(parameter.ParameterType, words[2]) :
            (object)Find(words[2]).transform).ToArray();
        method.Invoke(target, arguments);
    }

    /// <summary>
    /// What a finger does: down and drag on the item, onto the target's 2D trigger, where it
    /// stays rubbing for some seconds, then up.
    /// </summary>
    static void Drag(GameObject item, GameObject target, float seconds)
    {
        IBeginDragHandler[] handlers = Handlers<IBeginDragHandler>(item, "dragged");
        PointerEventData data = new PointerEventData();
        Collider2D collider = target.GetComponent<Collider2D>() ?? target.AddComponent<Collider2D>();
        Input.mousePosition = target.transform.position;
        foreach (IBeginDragHandler handler in handlers)
        {
            handler.OnBeginDrag(data);
        }
        foreach (IDragHandler handler in Handlers<IDragHandler>(item, "dragged"))
        {
            handler.OnDrag(data);
        }
        item.SendMessage("OnTriggerEnter2D", collider);
        if (seconds > 0f)
        {
            Player.Run(seconds, () => item.SendMessage("OnTriggerStay2D", collider));
        }
        item.SendMessage("OnTriggerExit2D", collider);
        foreach (IEndDragHandler handler in Live<IEndDragHandler>(item))
        {
            handler.OnEndDrag(data);
        }
    }

    static T[] Handlers<T>(GameObject item, string verb)
    {
        T[] handlers = Live<T>(item);
        if (handlers.Length == 0)
        {
            throw new ArgumentException(item.name + " can't be " + verb);
        }
        return handlers;
    }

    // Pointer events reach only active, enabled handlers, as the engine's event system does.
    static T[] Live<T>(GameObject item)
    {
        return item.GetComponents<MonoBehaviour>().Where(handler => handler.isActiveAndEnabled).OfType<T>().ToArray();
    }

    /// <summary>
    /// The object of that name in the open menu, shown or not.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject found = Search(Object.FindObjectOfType<BaseMenu>().transform, name);
        if (found == null)
        {
            throw new ArgumentException("no object named " + name);
        }
        return found;
    }

    static GameObject Search(Transform top, string name)
    {
        GameObject found = top.name == name ? top.gameObject : null;
        for (int i = 0; i < top.childCount && found == null; i++)
        {
            found = Search(top.GetChild(i), name);
        }
        return found;
    }

    /// <summary>
    /// Prints the screen: each active object with its sprite, text and fill, and its position and
    /// scale where a transition moves it.
    /// </summary>
    static void Look(Transform top, string indent)
    {
        Image image = top.GetComponent<Image>();
        Text text = top.GetComponent<Text>();
        string line = indent + top.name;
        line += image != null && image.sprite != null ? " sprite " + image.sprite.name : "";
        line += image != null && image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "";
        line += text != null ? " text \"" + text.text + "\"" : "";
        line += top.GetComponent<TransitionMove>() != null ? FormattableString.Invariant($" at ({top.localPosition.x:0.#}, {top.localPosition.y:0.#})") : "";
        line += top.localScale.x != 1f ? FormattableString.Invariant($" scale {top.localScale.x:0.##}") : "";
        Console.WriteLine(line);
        for (int i = 0; i < top.childCount; i++)
        {
            if (top.GetChild(i).gameObject.activeSelf)
            {
                Look(top.GetChild(i), indent + "  ");
            }
        }
    }
}
