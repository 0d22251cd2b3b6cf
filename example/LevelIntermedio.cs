/*
 * Builds the scene shared by LevelIntermedio1, 2 and 3 through the static helpers of Escenas. It
 * adds the common objects with a LevelMusic clip, the player, the ground, and a death zone under
 * the ground. Then come an initial camera, a trigger zone that switches to a second camera, an
 * obstacle generator behind a wall, and two doors.
 */
using Unity.Cinemachine;
using UnityEngine;
using static Escenas;

/// <summary>
/// The layout of LevelIntermedio1, 2 and 3: a track with rolling obstacles, a camera zone and a
/// right and a wrong door at its end.
/// </summary>
public static class LevelIntermedio
{
    public static void Construir()
    {
        ObjetosComunes(Clip("LevelMusic", 120f));
        Jugador(new Vector3(0, 0.8f, 0));
        Suelo("Ground", new Vector3(0, -0.5f, 20), new Vector3(20, 1, 60));
        // The death zone spans x -30 to 30 and z -30 to 70, so it lies under the whole ground,
        // which spans x -10 to 10 and z -10 to 50.
        Caja(Objeto("DeathZone", new Vector3(0, -10, 20)), new Vector3(60, 2, 100)).gameObject.AddComponent<DeathZone>();

        GameObject camaraInicial = Objeto("InitialCamera", new Vector3(0, 6, -10));
        Con<CinemachineCamera>(camaraInicial, ("Priority", 1));
        // The manager reads the CinemachineCamera component, so that component must be added to
        // camaraInicial first, as the line above does.
        Con<NivelIntermedioManager>(Objeto("NivelIntermedioManager", Vector3.zero), ("CamaraInicial", camaraInicial.GetComponent<CinemachineCamera>()));
        GameObject zona = Zona("CameraZone", new Vector3(0, 1, 8), new Vector3(20, 2, 2));
        Con<CambioCamara>(zona, ("cinemachineCamera", Objeto("ZoneCamera", new Vector3(0, 10, 20), zona).AddComponent<CinemachineCamera>()));

        // Obstacles drop from the generator's box through the wall and roll toward the player.
        var prefabs = new GameObject[2];
        for (int i = 0; i < prefabs.Length; i++)
        {
            // Index 0 gives Rock and index 1 gives Barrel, so the generator gets one prefab of
            // each.
            prefabs[i] = SceneFile.Prefab(i == 0 ? "Rock" : "Barrel");
            prefabs[i].AddComponent<Rigidbody>();
            Caja(prefabs[i], new Vector3(1, 1, 1));
            Con<Obstaculo>(prefabs[i], ("velocidad", 6f), ("tiempoVida", 8f), ("fuerzaEmpuje", 50f));
        }
        Con<GeneradorObstaculos>(Zona("ObstacleGenerator", new Vector3(0, 3, 40), new Vector3(6, 6, 4)),
            ("prefabObstaculo", prefabs), ("tiempoGeneracion", 2f));
        // The wall shares the generator's centre and footprint but is only 0.5 high.
        Caja(Objeto("Wall", new Vector3(0, 3, 40)), new Vector3(6, 0.5f, 4)).tag = "Pared 3";

        // The two doors mirror each other at x -6 and x 6, with the same message; only EsCorrecta
        // differs.
        Con<Puerta>(Zona("RightDoor", new Vector3(-6, 1, 46), new Vector3(2, 2, 1)), ("Msg", "Press <Interact> to open the door"), ("EsCorrecta", true));
        Con<Puerta>(Zona("WrongDoor", new Vector3(6, 1, 46), new Vector3(2, 2, 1)), ("Msg", "Press <Interact> to open the door"), ("EsCorrecta", false));
    }
}
