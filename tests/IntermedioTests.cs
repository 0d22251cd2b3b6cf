/*
 * Tests the intermediate levels by walking the player with timed move commands from the start of
 * the first one, which the constructor reaches for every test. They check the obstacles spawned as
 * children of ObstacleGenerator, the trigger that stops them, camera priorities, and the doors. A
 * wrong door resets the level, and the right doors chain through the later levels to the boss.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IntermedioTests : Partida
{
    public IntermedioTests() => IrAlNivelIntermedio();

    private static int Prioridad(string camara) => Buscar(camara).GetComponent<CinemachineCamera>().Priority;

    [Fact]
    public void ObstaclesSpawnFallThroughTheWallRollAndKnockThePlayerBack()
    {
        Assert.Equal("LevelIntermedio1", SceneManager.GetActiveScene().name);
        // This wait has no frame cap, so a generator that never spawns leaves the test running
        // forever.
        while (Hijos("ObstacleGenerator").Length == 0)
        {
            Jugar("wait 1");
        }
        Transform primero = Hijos("ObstacleGenerator")[0];
        Vector3 salida = primero.position;
        Bounds caja = Buscar("ObstacleGenerator").GetComponent<BoxCollider>().bounds;
        for (int i = 0; i < 3; i++)
        {
            // The spawn point lies inside the generator's box on all three axes.
            Assert.InRange(salida[i], caja.min[i], caja.max[i]);
        }
        // It starts above the wall, falls through it, then rolls toward -z.
        Assert.True(salida.y > Buscar("Wall").GetComponent<BoxCollider>().bounds.max.y);
        Jugar("wait 20");
        // After 20 frames z is unchanged to 3 decimals, so the obstacle is still falling rather
        // than rolling.
        Assert.Equal(salida.z, primero.position.z, 3);
        Jugar("wait 100");
        Assert.Equal(2, Hijos("ObstacleGenerator").Length);
        // After 120 frames a second obstacle exists and the first rests at y 0.5, more than 5
        // units toward -z.
        Assert.Equal(0.5f, primero.position.y, 2);
        Assert.True(primero.position.z < salida.z - 5f);

        // It rolls down the player's lane.
        PlayerController jugador = Jugador.GetComponent<PlayerController>();
        // The loop ends on the first frame the player can no longer be hurt, meaning the obstacle
        // has hit him, capped at 400 frames.
        for (int i = 0; i < 400 && jugador.CanBeHurted(); i++)
        {
            Jugar("wait 1");
        }
        Vector3 empuje = Jugador.GetComponent<Rigidbody>().linearVelocity;
        Assert.True(empuje.z < 0 && empuje.y > 0);
        Jugar("wait 60");
        // The check uses the == operator of UnityEngine.Object, under which the first obstacle now
        // counts as null.
        Assert.True(primero == null);
    }

    [Fact]
    public void WalkingIntoTheGeneratorStopsTheSpawning()
    {
        Andar(-1, 0, 53);
        Andar(0, 1, 300);
        Assert.True(NivelIntermedioManager.Instance.GenerarObstaculos);
        Andar(1, 0, 30);
        // The lane taken here passes spawning on; only the sidestep into the generator turns it
        // off.
        Assert.False(NivelIntermedioManager.Instance.GenerarObstaculos);
        Transform[] antes = Hijos("ObstacleGenerator");
        Jugar("wait 240");
        // Obstacles may vanish in the meantime, but no child may appear that was not there before.
        Assert.All(Hijos("ObstacleGenerator"), obstaculo => Assert.Contains(obstaculo, antes));
    }

    [Fact]
    public void CameraZoneMakesItsCameraLive()
    {
        Assert.Equal(1, Prioridad("InitialCamera"));
        Andar(-1, 0, 53);
        Andar(0, 1, 55);
        Assert.Equal(1, Prioridad("ZoneCamera"));
        // The zone swaps the two priorities, making ZoneCamera the higher one.
        Assert.Equal(0, Prioridad("InitialCamera"));
    }

    [Fact]
    public void WrongDoorRestartsTheLevel()
    {
        Andar(1, 0, 53);
        Andar(0, 1, 300);
        Andar(-1, 0, 30);
        Assert.False(NivelIntermedioManager.Instance.GenerarObstaculos);
        Andar(1, 0, 30);
        Andar(0, 1, 44);
        Jugar("press Interact", "release Interact", "wait 1");
        // Using the wrong door moves the player back to the start point and restores the initial
        // camera and the spawning.
        Assert.Equal(new Vector3(0, 0.8f, 0), Jugador.transform.position);
        Assert.Equal(1, Prioridad("InitialCamera"));
        Assert.Equal(0, Prioridad("ZoneCamera"));
        Assert.True(NivelIntermedioManager.Instance.GenerarObstaculos);
    }

    [Fact]
    public void RightDoorsLeadThroughTheLevelsToTheBoss()
    {
        foreach (string siguiente in new[] { "LevelIntermedio2", "LevelIntermedio3", "BossLevel" })
        {
            // Splitting yields one more piece than there are "Loading scene" lines, and comparing
            // counts shows exactly one new load per door.
            int cargas = Salida.Split("Loading scene").Length;
            UsarPuerta(-1);
            Assert.False(Jugador.GetComponent<PlayerController>().PuedeMoverse);
            Jugar("wait 20", "press Interact", "release Interact", "wait 50");
            Assert.Equal(cargas + 1, Salida.Split("Loading scene").Length);
            Assert.Equal(siguiente, SceneManager.GetActiveScene().name);
        }
    }
}
