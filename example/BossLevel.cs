/*
 * Builds the boss scene when the scene manager loads it: the shared objects and the player, the
 * ledge, the arena, the water and the death zone, then the boss with its head and two hands, and
 * finally the fight's manager, triggers, camera and cinematic bars. Each component is created
 * first and its fields are filled afterwards through SceneFile.Set, so every object must exist
 * before it is handed to another. The BossController, for instance, is added before the hands that
 * receive it. UI panels hang under the shared canvas and start hidden.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static Escenas;

/// <summary>
/// The boss fight: the player starts on a ledge beside the boss's head, the hands attack from
/// the arena below, and the finish trigger and the win screen end the game.
/// </summary>
public static class BossLevel
{
    public static void Construir()
    {
        Comunes comunes = ObjetosComunes(Clip("BossLevelAmbience", 120f));
        // The player's box is 1.6 high, so a centre at y 9.95 puts its feet at 9.15, exactly the
        // ledge's top (4.575 + 9.15 / 2); z -3 keeps it outside the BossTrigger, which spans z
        // -1.5 to 1.5.
        Jugador(new Vector3(0, 9.95f, -3));
        // The ledge lies a step below the head's top: only on the head is the player above y 10.
        Suelo("Ledge", new Vector3(0, 4.575f, 0), new Vector3(8, 9.15f, 8));
        // The arena, with deep water on both sides
        Suelo("Ground", new Vector3(0, -5, 7.5f), new Vector3(20, 10, 35));
        // Sides -1 and 1 centre the two 20-wide pools at x -20 and 20, spanning -30..-10 and
        // 10..30, flush with the 20-wide ground; their top, -6 + 12 / 2 = 0, is level with the
        // ground's top.
        foreach (int lado in new[] { -1, 1 })
        {
            Zona("Water", new Vector3(20 * lado, -6, 7.5f), new Vector3(20, 12, 35)).layer = LayerMask.NameToLayer("Water");
        }
        Caja(Objeto("DeathZone", new Vector3(0, -20, 10)), new Vector3(100, 2, 100)).gameObject.AddComponent<DeathZone>();

        // The boss, its head and its hands
        GameObject jefe = Objeto("Boss", new Vector3(0, 0, 18));
        // Spawn, the first state added, is current from the start; it runs 4 s and then gives way
        // to the looping Idle, Hurt returns to Idle after 1 s, and Death sends PlayDeathSound to
        // the boss's scripts when its 2 s end and then holds.
        var animator = jefe.AddComponent<Animator>();
        animator.AddState("Spawn", 4f, "Idle");
        animator.AddState("Idle", 1f, "Idle");
        animator.AddState("Hurt", 1f, "Idle");
        animator.AddState("Death", 2f, null, "PlayDeathSound");
        var controlador = jefe.AddComponent<BossController>();
        // Objeto sets the position after parenting, so (0, 7.25, 7) is in world space, not
        // relative to the boss at z 18; the 6x4x6 box tops out at 9.25, on the Ground layer so the
        // player's ground masks treat it as floor.
        GameObject cabeza = Objeto("Lanzon", new Vector3(0, 7.25f, 7), jefe);
        cabeza.tag = "BossHead";
        cabeza.layer = Ground;
        Caja(cabeza, new Vector3(6, 4, 6));
        // The right hand comes first in the array, and the lines that fill BossHandR and BossHandL
        // rely on that order.
        Rigidbody[] manos = { Mano("BossHandR", -13.5f, jefe, controlador), Mano("BossHandL", 13.5f, jefe, controlador) };

        GameObject polvo = SceneFile.Prefab("StompParticles");
        GameObject chispas = SceneFile.Prefab("SelfDamageParticles");
        GameObject interfazJefe = Panel("BossUI", comunes.Canvas, false);
        GameObject vida = Panel("BossHP", interfazJefe);
        SceneFile.Set(controlador, "BossHandR", manos[0]);
        SceneFile.Set(controlador, "BossHandL", manos[1]);
        SceneFile.Set(controlador, "Lanzon", cabeza.transform);
        SceneFile.Set(controlador, "HPSlider", vida.AddComponent<Slider>());
        SceneFile.Set(controlador, "hurtSound", Clip("BossHurt", 0.5f));
        SceneFile.Set(controlador, "stompSound", Clip("Stomp", 0.4f));
        SceneFile.Set(controlador, "deathSound", Clip("BossDeath", 1.5f));
        SceneFile.Set(controlador, "splashSound", Clip("Splash", 0.6f));
        SceneFile.Set(controlador, "StompParticles", polvo);
        SceneFile.Set(controlador, "SelfDamageParticles", chispas);

        // The fight's manager, its triggers, its camera and its screens
        GameObject entrada = Objeto("Entrance", new Vector3(0, 5, 30));
        entrada.AddComponent<Animator>().AddState("Open", 2f);
        // The 2x2x2 box at y 10.2 spans 9.2..11.2, just above the ledge's top at 9.15; it is
        // deactivated below, and the manager receives a reference to it.
        GameObject final = Zona("FinishTrigger", new Vector3(2.5f, 10.2f, -2.5f), new Vector3(2, 2, 2));
        Con<FinishTrigger>(final, ("Msg", "Press <Interact> to take the treasure"));
        final.SetActive(false);
        Con<BossTrigger>(Zona("BossTrigger", new Vector3(0, 10.2f, 0), new Vector3(3, 2, 3)), ("Msg", "Press <Interact> to wake the guardian"));
        GameObject victoria = Panel("WinUI", comunes.Canvas, false);
        Texto("YouWin", victoria, "You win!");
        GameObject camara = Objeto("BossCamera", new Vector3(0, 12, -12));
        camara.AddComponent<CinemachineCamera>();
        Con<CinemachineConfiner3D>(camara, ("BoundingVolume", Zona("LevelZone", new Vector3(0, 10, 0), new Vector3(20, 20, 20)).GetComponent<BoxCollider>()));
        var manager = Objeto("BossLevelManager", Vector3.zero).AddComponent<BossLevelManager>();
        SceneFile.Set(manager, "Boss", animator);
        SceneFile.Set(manager, "Entrance", entrada.GetComponent<Animator>());
        SceneFile.Set(manager, "FinishTrigger", final);
        SceneFile.Set(manager, "BossUI", interfazJefe);
        SceneFile.Set(manager, "WinUI", victoria);
        SceneFile.Set(manager, "WinUIInitialButton", Boton("Menu", victoria, manager.GoToMenu));
        SceneFile.Set(manager, "cinemachine", camara.GetComponent<CinemachineCamera>());
        SceneFile.Set(manager, "CameraZoneBoss", Zona("BossZone", new Vector3(0, 10, 10), new Vector3(60, 30, 40)).GetComponent<BoxCollider>());
        SceneFile.Set(manager, "WinSound", Clip("Win", 2f));
        SceneFile.Set(manager, "BossMusicIntro", Clip("BossMusicIntro", 8f));
        SceneFile.Set(manager, "BossMusic", Clip("BossMusic", 120f));

        // The bars start in their place, hidden.
        GameObject arriba = Panel("BarUp", comunes.Canvas, false);
        ((RectTransform)arriba.transform).anchoredPosition = new Vector2(0, 100);
        GameObject abajo = Panel("BarDown", comunes.Canvas, false);
        ((RectTransform)abajo.transform).anchoredPosition = new Vector2(0, -100);
        Con<CinematicBars>(Objeto("CinematicBars", Vector3.zero, comunes.Canvas), ("Bar_Up", arriba.transform), ("Bar_Down", abajo.transform));
    }

    // A hand lies in the water until the boss spawns.
    static Rigidbody Mano(string nombre, float x, GameObject jefe, BossController jefeControlador)
    {
        // At y -1 the 4x2x4 box spans -2..0, under the water's top at 0, and x ±13.5 lies inside
        // the pools' 10..30 band.
        GameObject mano = Objeto(nombre, new Vector3(x, -1, 9.5f), jefe);
        mano.layer = Enemy;
        var cuerpo = Con<Rigidbody>(mano, ("useGravity", false));
        Caja(mano, new Vector3(4, 2, 4));
        Con<BossHand>(mano, ("rb", cuerpo), ("BossOwner", jefeControlador));
        return cuerpo;
    }
}
