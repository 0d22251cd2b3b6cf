/*
 * Builds the first level when its scene loads: the shared objects, the player on a ground strip
 * and a grass strip, the main menu, and the map-tracing setup run by DrawLineMap. It then adds
 * instruction texts, a moving platform, a death zone and the trigger to the next level. The menu
 * and the tracing component are created before their buttons so that those buttons can hold their
 * methods, and both get their fields through SceneFile.Set afterwards. Only the start panel begins
 * visible, and the tracing UI lives under an inactive panel.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Escenas;

/// <summary>
/// The first level: the main menu, the map to trace and the temple it opens.
/// </summary>
public static class StartLevel
{
    // The map's path, in world units across the screen's middle, on the stroke plane.
    public static readonly float[] Trazo = { -1f, -0.5f, 0f, 0.5f, 1f };
    /// <summary>
    /// Reference points, strokes and pencil all sit at y 8 and z -9, five units in front of the
    /// main camera at (0, 8, -14), so a screen point given z 5 maps back onto this plane.
    /// </summary>
    public const float PlanoTrazos = -9f;

    public static void Construir()
    {
        Comunes comunes = ObjetosComunes(Clip("StartMusic", 120f));
        // A centre at y 0.8 with a 1.6-high box puts the feet at 0, the top of both strips (-0.5 +
        // 1 / 2).
        GameObject jugador = Jugador(new Vector3(0, 0.8f, 0));
        Suelo("Ground", new Vector3(-5, -0.5f, 10), new Vector3(20, 1, 40));
        Suelo("Grass", new Vector3(10, -0.5f, 10), new Vector3(10, 1, 40)).tag = "Grass";

        // Main menu
        var menu = Objeto("MainMenu", Vector3.zero).AddComponent<MainMenu>();
        GameObject inicio = Panel("StartPanel", comunes.Canvas);
        GameObject empezar = Boton("Start", inicio, menu.CloseAllPanels);
        Boton("Credits", inicio, menu.OpenCreditsPanel);
        Boton("Settings", inicio, menu.OpenSettingsPanel);
        Boton("Exit", inicio, comunes.SceneLoader.ExitGame);
        GameObject creditos = Panel("CreditsPanel", comunes.Canvas, false);
        Texto("Names", creditos, "A game by its team");
        GameObject volver = Boton("Back", creditos, menu.OpenStartPanel);
        // The shared settings Back button already closes the panel through Pausa; on this level it
        // also reselects the start panel's button, in that order.
        comunes.AtrasAjustes.GetComponent<Button>().onClick.AddListener(menu.SetActiveStartPanelInitialButton);
        SceneFile.Set(menu, "StartGO", inicio);
        SceneFile.Set(menu, "StartInitialButton", empezar);
        SceneFile.Set(menu, "CreditsGO", creditos);
        SceneFile.Set(menu, "CreditsInitialButton", volver);

        // Map to trace, which unlocks the temple
        GameObject templo = Zona("TempleEntrance", new Vector3(0, 1, 12), new Vector3(3, 2, 2));
        var entrada = templo.AddComponent<EntradaTemploInteractable>();
        GameObject panelTrazo = Panel("TracePanel", comunes.Canvas, false);
        GameObject mapaUI = Panel("MapUI", comunes.Canvas, false);
        mapaUI.AddComponent<Image>();
        Con<AbrirMapaInteractable>(Zona("Map", new Vector3(-6, 1, 0), new Vector3(2, 2, 2)),
            ("Msg", "Press <Interact> to read the map"), ("panelMapaTrazo", panelTrazo), ("mapaUI", mapaUI));

        GameObject puntos = Objeto("ReferencePoints", Vector3.zero, panelTrazo);
        // Five points from x -1 to 1 in steps of 0.5; as children of the inactive trace panel,
        // they stay hidden until it is shown.
        foreach (float x in Trazo)
        {
            Objeto("Point", new Vector3(x, 8, PlanoTrazos), puntos);
        }
        GameObject linea = SceneFile.Prefab("Line");
        linea.AddComponent<LineRenderer>();
        GameObject perdiste = Panel("LosePanel", panelTrazo, false);
        Texto("Lost", perdiste, "The map tore! Try again");
        var dibujo = panelTrazo.AddComponent<DrawLineMap>();
        // dibujo must exist before this button, which calls its ResetearTrazos.
        GameObject reiniciar = Boton("Restart", perdiste, dibujo.ResetearTrazos);
        GameObject lapiz = Objeto("Pencil", new Vector3(0, 8, PlanoTrazos), panelTrazo);
        lapiz.AddComponent<Image>();
        SceneFile.Set(dibujo, "contenedorPuntosReferencia", puntos.transform);
        SceneFile.Set(dibujo, "linePrefab", linea);
        SceneFile.Set(dibujo, "contenedorTrazos", Objeto("Strokes", new Vector3(0, 8, PlanoTrazos), panelTrazo).transform);
        SceneFile.Set(dibujo, "puertaTemplo", entrada);
        SceneFile.Set(dibujo, "mapaUIPausa", comunes.MapaPausa);
        SceneFile.Set(dibujo, "manoLapiz", lapiz);
        SceneFile.Set(dibujo, "velocidadLapiz", 400f);
        SceneFile.Set(dibujo, "playerInput", jugador.GetComponent<PlayerInput>());
        // The win list holds the trace panel and the map image; the lose list holds only the lose
        // panel.
        SceneFile.Set(dibujo, "gobjectsToDeactivateWin", new[] { panelTrazo, mapaUI });
        SceneFile.Set(dibujo, "gobjectsToDeactivateLose", new[] { perdiste });
        SceneFile.Set(dibujo, "RestartInitialButton", reiniciar);

        // Texts
        GameObject zona = Zona("InstructionsZone", new Vector3(-3, 1, 6), new Vector3(3, 2, 3));
        // Starts inactive, two units above the centre of its zone, and IndicadorInstrucciones is
        // given it.
        GameObject indicador = Objeto("Indicator", new Vector3(-3, 3, 6), zona, false);
        Con<TMPro.TextMeshPro>(indicador, ("text", "The temple is ahead"));
        Con<IndicadorInstrucciones>(zona, ("indicadorVisual", indicador));
        Texto("JumpText", comunes.Canvas, "Press <Jump> to jump").AddComponent<InputFormatText>();
        Texto("InitialText", comunes.Canvas, "Find the map to open the temple").AddComponent<OcultarTextoInicial>();

        // Platform, death zone and the shortcut to the next level
        GameObject plataforma = Objeto("MovingPlatform", new Vector3(10, 0.05f, 20));
        plataforma.layer = Ground;
        // The solid slab spans y 0 to 0.1; the trigger, centred 0.55 higher at y 0.6 and 1 tall,
        // covers 0.1 to 1.1, the space just above it.
        Caja(plataforma, new Vector3(4, 0.1f, 4));
        Caja(plataforma, new Vector3(4, 1, 4), true, new Vector3(0, 0.55f, 0));
        plataforma.AddComponent<MovingPlatform>();
        Caja(Objeto("DeathZone", new Vector3(0, -10, 10)), new Vector3(100, 2, 100)).gameObject.AddComponent<DeathZone>();
        Zona("Nextlevel", new Vector3(12, 1, 28), new Vector3(2, 2, 2)).AddComponent<Nextlevel>();
    }
}
