using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, and plays it with the start's commands.
/// </summary>
public abstract class Partida
{
    private readonly StringWriter salida = new StringWriter();

    protected Partida()
    {
        Console.SetOut(salida);
        // The commands are written with invariant numbers.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Juego.Iniciar();
    }

    protected string Salida => salida.ToString();

    protected static void Jugar(params string[] comandos)
    {
        foreach (string comando in comandos)
        {
            Juego.Ejecutar(comando);
        }
    }

    /// <summary>Any object of the scene by name, active or not.</summary>
    protected static GameObject Buscar(string nombre) => Todos().First(g => g.name == nombre);

    protected static Transform[] Hijos(string nombre) => Buscar(nombre).transform.Cast<Transform>().ToArray();

    protected static IEnumerable<GameObject> Todos() => SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Arbol);

    private static IEnumerable<GameObject> Arbol(GameObject raiz)
        => new[] { raiz }.Concat(raiz.transform.Cast<Transform>().SelectMany(hijo => Arbol(hijo.gameObject)));

    /// <summary>Whether a clip plays on any source of the scene, as music or as an effect.</summary>
    protected static bool Suena(string clip) => Todos().Select(g => g.GetComponent<AudioSource>())
        .Any(s => s != null && ((s.isPlaying && s.clip.name == clip) || (s.oneShotClip != null && s.oneShotClip.name == clip)));

    protected static GameObject Jugador => GameObject.FindGameObjectWithTag("Player");

    protected static string Estado(GameObject objeto) => objeto.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

    /// <summary>A private field, read as the inspector shows it.</summary>
    protected static T Campo<T>(object objeto, string nombre)
    {
        for (Type tipo = objeto.GetType(); tipo != null; tipo = tipo.BaseType)
        {
            FieldInfo campo = tipo.GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (campo != null) return (T)campo.GetValue(objeto);
        }
        throw new MissingFieldException(nombre);
    }

    /// <summary>Moves the player for a number of frames, then lets go.</summary>
    protected static void Andar(float x, float y, int frames)
        => Jugar($"move {x} {y}", $"wait {frames}", "move 0 0", "wait 1");

    protected static void Empezar() => Jugar("click Start", "wait 1");

    /// <summary>Opens the map and traces its path with the mouse, point by point.</summary>
    protected static void GanarMapa()
    {
        Empezar();
        Andar(-1, 0, 40);
        Jugar("press Interact", "release Interact", "wait 1", "mouse 773 540", "wait 1", "mouse down", "wait 1");
        for (int x = 820; x <= 1147; x += 47)
        {
            Jugar($"mouse {x} 540", "wait 1");
        }
        Jugar("mouse up", "wait 1");
    }

    /// <summary>From the start, through the Nextlevel trigger.</summary>
    protected static void IrAlNivelIntermedio()
    {
        Empezar();
        Andar(0, 1, 210);
        Andar(1, 0, 85);
    }

    /// <summary>Walks up the lane beside the track to a door (-1 the right one, 1 the wrong one) and uses it.</summary>
    protected static void UsarPuerta(int lado)
    {
        Andar(lado, 0, 53);
        Andar(0, 1, 344);
        Jugar("press Interact", "release Interact");
    }
}
