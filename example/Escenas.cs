/*
 * Provides the building blocks that the level builders import statically: helpers that create
 * objects, UI panels, colliders, trigger zones, audio clips, labels and buttons, plus builders for
 * the objects every scene shares and for the player. Con adds a component and fills its fields by
 * name through SceneFile.Set, and most of the other helpers go through it. Registrar must run
 * before any scene loads. It declares the two layers the helpers use and maps each scene name to
 * its builder, which the scene manager calls on load.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lays out the scenes in code, as their scene files would: the objects, their components and
/// their fields. Art that is missing is a blank placeholder.
/// </summary>
public static class Escenas
{
    /// <summary>
    /// Layer indices; Registrar gives them their names, and the masks built from "Ground" depend on
    /// that.
    /// </summary>
    public const int Ground = 3;
    public const int Enemy = 6;
    /// <summary>
    /// Control scheme name attached to every keyboard binding in Jugador.
    /// </summary>
    const string Teclado = "Keyboard&Mouse";

    public static void Registrar()
    {
        // The project's layers, as its settings hold them.
        LayerMask.AddLayer(Ground, "Ground");
        LayerMask.AddLayer(Enemy, "Enemy");
        SceneManager.AddScene("StartLevel", StartLevel.Construir);
        foreach (string nombre in new[] { "LevelIntermedio1", "LevelIntermedio2", "LevelIntermedio3" })
        {
            SceneManager.AddScene(nombre, LevelIntermedio.Construir);
        }
        SceneManager.AddScene("BossLevel", BossLevel.Construir);
    }

    /// <summary>
    /// Parents first and then sets the position, so posicion is always in world space; activo false
    /// also hides any children added later.
    /// </summary>
    public static GameObject Objeto(string nombre, Vector3 posicion, GameObject padre = null, bool activo = true)
    {
        var objeto = new GameObject(nombre);
        if (padre != null) objeto.transform.SetParent(padre.transform);
        objeto.transform.position = posicion;
        objeto.SetActive(activo);
        return objeto;
    }

    public static GameObject Panel(string nombre, GameObject padre, bool activo = true)
    {
        var panel = new GameObject(nombre, typeof(RectTransform));
        // worldPositionStays false keeps the panel's local layout under its parent; with a null
        // parent it becomes a root, as the Canvas does.
        if (padre != null) panel.transform.SetParent(padre.transform, false);
        panel.SetActive(activo);
        return panel;
    }

    /// <summary>Adds a component and sets its fields by name.</summary>
    public static T Con<T>(GameObject objeto, params (string campo, object valor)[] campos) where T : Component
    {
        T componente = objeto.AddComponent<T>();
        foreach (var (campo, valor) in campos)
        {
            SceneFile.Set(componente, campo, valor);
        }
        return componente;
    }

    /// <summary>
    /// A solid box centred on the object by default; centro offsets it, as the moving platform's
    /// trigger does.
    /// </summary>
    public static BoxCollider Caja(GameObject objeto, Vector3 tamano, bool trigger = false, Vector3 centro = default)
        => Con<BoxCollider>(objeto, ("size", tamano), ("isTrigger", trigger), ("center", centro));

    /// <summary>
    /// Solid and on the Ground layer, so the player's ground masks treat it as floor.
    /// </summary>
    public static GameObject Suelo(string nombre, Vector3 centro, Vector3 tamano)
    {
        GameObject suelo = Objeto(nombre, centro);
        suelo.layer = Ground;
        Caja(suelo, tamano);
        return suelo;
    }

    public static GameObject Zona(string nombre, Vector3 centro, Vector3 tamano)
    {
        GameObject zona = Objeto(nombre, centro);
        Caja(zona, tamano, true);
        return zona;
    }

    /// <summary>
    /// Mono at 44100 Hz, so the clip's length reads back as its seconds: 0.3 s gives 13230 samples,
    /// and 13230 / 44100 = 0.3; the cast drops any fraction of a sample.
    /// </summary>
    public static AudioClip Clip(string nombre, float segundos) => AudioClip.Create(nombre, (int)(segundos * 44100), 1, 44100, false);

    public static GameObject Texto(string nombre, GameObject padre, string texto, bool activo = true)
    {
        GameObject objeto = Panel(nombre, padre, activo);
        Con<TextMeshProUGUI>(objeto, ("text", texto));
        return objeto;
    }

    public static GameObject Boton(string nombre, GameObject padre, params Action[] alPulsar)
    {
        // The label repeats the name, and the typed click command finds the button by that same
        // name.
        GameObject boton = Texto(nombre, padre, nombre);
        var button = boton.AddComponent<Button>();
        foreach (Action accion in alPulsar)
        {
            button.onClick.AddListener(accion);
        }
        return boton;
    }

    /// <summary>The objects every scene holds.</summary>
    public class Comunes
    {
        /// <summary>
        /// Handles a level builder needs after the shared objects exist: the canvas that parents
        /// its UI, the pause map image, the settings Back button and the scene loader.
        /// </summary>
        public GameObject Canvas;
        public GameObject MapaPausa;
        public GameObject AtrasAjustes;
        public SceneLoader SceneLoader;
    }

    public static Comunes ObjetosComunes(AudioClip musica)
    {
        var comunes = new Comunes();
        GameObject camara = Objeto("Main Camera", new Vector3(0, 8, -14));
        camara.tag = "MainCamera";
        camara.AddComponent<Camera>();
        Objeto("EventSystem", Vector3.zero).AddComponent<EventSystem>();

        GameObject efecto = SceneFile.Prefab("SoundFXObject");
        efecto.AddComponent<AudioSource>();
        GameObject efecto3D = SceneFile.Prefab("SoundFX3DObject");
        efecto3D.AddComponent<AudioSource>();
        GameObject audio = Objeto("AudioManager", Vector3.zero);
        Con<AudioManager>(audio,
            ("bgmSource", Objeto("Music", Vector3.zero, audio).AddComponent<AudioSource>()),
            ("sfxSource", Objeto("Effects", Vector3.zero, audio).AddComponent<AudioSource>()),
            ("startMusicClip", musica),
            ("soundFXObject", efecto.GetComponent<AudioSource>()),
            ("soundFX3DObject", efecto3D.GetComponent<AudioSource>()));

        comunes.SceneLoader = Objeto("SceneLoader", Vector3.zero).AddComponent<SceneLoader>();
        // A root panel; every later UI element, here and in the levels, hangs beneath it.
        comunes.Canvas = Panel("Canvas", null);

        GameObject fundido = Panel("Fade", comunes.Canvas, false);
        // Starts fully transparent and inactive, so nothing covers the screen until a fade turns
        // it on.
        Con<Image>(fundido, ("color", new Color(0, 0, 0, 0)));
        Con<SceneTransitionManager>(Objeto("SceneTransitionManager", Vector3.zero), ("fadeImage", fundido.GetComponent<Image>()));

        var pausa = Objeto("Pausa", Vector3.zero).AddComponent<Pausa>();
        GameObject panelPausa = Panel("PausePanel", comunes.Canvas, false);
        // Resume calls AlternPause and is stored as PausaInitialButton, the button selected when
        // the pause panel opens.
        GameObject reanudar = Boton("Resume", panelPausa, pausa.AlternPause);
        Boton("Settings", panelPausa, pausa.OpenSettingsPanel);
        comunes.MapaPausa = Panel("PauseMap", panelPausa, false);
        Con<Image>(comunes.MapaPausa);
        GameObject panelAjustes = Panel("SettingsPanel", comunes.Canvas, false);
        Texto("Volume", panelAjustes, "Volume");
        comunes.AtrasAjustes = Boton("Back", panelAjustes, pausa.CloseSettingsPanel);
        SceneFile.Set(pausa, "PausaGO", panelPausa);
        SceneFile.Set(pausa, "PausaInitialButton", reanudar);
        SceneFile.Set(pausa, "SettingsGO", panelAjustes);
        SceneFile.Set(pausa, "SettingsInitialButton", comunes.AtrasAjustes);
        return comunes;
    }

    /// <summary>The player, with his input bound for the keyboard and his placeholder art.</summary>
    public static GameObject Jugador(Vector3 posicion)
    {
        GameObject jugador = Objeto("Player", posicion);
        jugador.tag = "Player";
        Con<Rigidbody>(jugador, ("useGravity", false));
        // Half its height is 0.8, which is why GroundCheck and Shadow sit 0.8 below the centre, at
        // the feet; the child offsets are added to posicion because Objeto places children in
        // world space.
        Caja(jugador, new Vector3(0.8f, 1.6f, 0.8f));
        jugador.AddComponent<SpriteRenderer>();

        // Idle_Front, the first state added, is current from the start; idle and walk states loop
        // into themselves, while jump, fall and hurt states hold at their end.
        var animator = jugador.AddComponent<Animator>();
        foreach (string lado in new[] { "Front", "Back" })
        {
            animator.AddState("Idle_" + lado, 1f, "Idle_" + lado);
            // The walk cycle calls PlayStepSound, as its clip's animation event does.
            animator.AddState("Walk_" + lado, 0.4f, "Walk_" + lado, "PlayStepSound");
            animator.AddState("Jump_" + lado, 0.3f);
            animator.AddState("Fall_" + lado, 0.3f);
        }
        animator.AddState("Hurt_Ground", 0.3f);
        animator.AddState("Hurt_Fall", 0.3f);

        GameObject pies = Objeto("GroundCheck", posicion + new Vector3(0, -0.8f, 0), jugador);
        // Both masks cover only the Ground layer, so floor pieces made by Suelo, the boss head and
        // the moving platform count as ground.
        var controlador = Con<PlayerController>(jugador,
            ("groundCheck", pies.transform),
            ("groundLayer", (LayerMask)LayerMask.GetMask("Ground")),
            ("groundWhenHurtLayer", (LayerMask)LayerMask.GetMask("Ground")),
            ("JumpSound", Clip("Jump", 0.3f)),
            ("GrassStepSounds", new[] { Clip("GrassStep1", 0.2f), Clip("GrassStep2", 0.2f) }),
            ("BrickStepSounds", new[] { Clip("BrickStep1", 0.2f), Clip("BrickStep2", 0.2f) }));

        GameObject mensaje = Objeto("OverHeadMsg", posicion + new Vector3(0, 1.5f, 0), jugador, false);
        var interactuar = Con<PlayerInteract>(jugador, ("OverHeadMsg", mensaje.AddComponent<TextMeshPro>()));

        GameObject sombra = Objeto("Shadow", posicion + new Vector3(0, -0.8f, 0), jugador);
        sombra.AddComponent<SpriteRenderer>();
        Con<BlobShadow>(jugador, ("shadow", sombra), ("offset", 0.5f));

        // Each action gets a gamepad binding under the Gamepad scheme plus a keyboard one under
        // Teclado; Move has no callbacks here, and Juego drives it with Hold.
        var acciones = new InputActionAsset();
        acciones.AddAction("Move", "<Gamepad>/leftStick", "Gamepad").AddBinding("<Keyboard>/wasd", Teclado);
        Enlazar(acciones.AddAction("Jump", "<Gamepad>/buttonSouth", "Gamepad").AddBinding("<Keyboard>/space", Teclado), controlador.Jump);
        Enlazar(acciones.AddAction("Interact", "<Gamepad>/buttonWest", "Gamepad").AddBinding("<Keyboard>/e", Teclado), interactuar.Interact);
        Enlazar(acciones.AddAction("Pause", "<Gamepad>/start", "Gamepad").AddBinding("<Keyboard>/escape", Teclado), controlador.Pause);
        Con<PlayerInput>(jugador, ("actions", acciones));
        return jugador;
    }

    // PlayerInput's Unity events call the method for each phase of the action.
    static void Enlazar(InputAction accion, Action<InputAction.CallbackContext> metodo)
    {
        // The same method receives the started, performed and canceled contexts, so it must check
        // the phase itself.
        accion.started += metodo;
        accion.performed += metodo;
        accion.canceled += metodo;
    }
}
