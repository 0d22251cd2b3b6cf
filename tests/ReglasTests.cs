/*
 * Tests the rules that the levels rely on: command errors, the prompt's token replacement, scoring
 * and restarting the trace, knockback, footstep surfaces, and scene loading without a fade. Each
 * test gets a freshly started game from Partida's constructor. It drives the game with text
 * commands, then checks the console output and the scene objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class ReglasTests : Partida
{
    [Fact]
    public void CommandsReportMistakesAndChangeNothing()
    {
        // Three of these commands are malformed: an unknown word, a missing argument, and a number
        // that won't parse. Each prints the command list, while the bad button and the bad action
        // get their own messages.
        Jugar("fly", "move 1", "wait x", "click Nowhere", "press Fly");
        string[] lineas = Salida.Split('\n');
        Assert.Equal(3, lineas.Count(l => l.StartsWith("Commands:")));
        Assert.Contains("No button Nowhere on screen", Salida);
        Assert.Contains("Cannot find action 'Fly'", Salida);
        // The StartPanel still being active shows that no command took effect.
        Assert.True(Buscar("StartPanel").activeSelf);
        Assert.False(Juego.Terminado);
    }

    [Fact]
    public void PromptReplacesOnlyTheFirstKnownToken()
    {
        var mensaje = Jugador.GetComponent<PlayerInteract>();
        var texto = Buscar("OverHeadMsg").GetComponent<TMPro.TextMeshPro>();
        // Only <Jump> is turned into Space; the later <Interact> stays literal.
        mensaje.SetText("<Jump> then <Interact>");
        Assert.Equal("Space then <Interact>", texto.text);
        // An unknown token is left as written.
        mensaje.SetText("Press <Fly>");
        Assert.Equal("Press <Fly>", texto.text);
        mensaje.DeleteText();
        Assert.False(texto.gameObject.activeSelf);
    }

    [Fact]
    public void TraceNeedsTheWholePathAndEndsUntilRestart()
    {
        Empezar();
        Andar(-1, 0, 40);
        // Half the path: every drawn point is on it, but only 3 of its 5 points are covered.
        Jugar("press Interact", "wait 1", "mouse 773 540", "wait 1", "mouse down", "wait 1");
        // The loop visits x 820, 867 and 914, which stops the trace partway, giving 3 of 5
        // reference points, or 60.0%.
        for (int x = 820; x <= 960; x += 47)
        {
            Jugar($"mouse {x} 540", "wait 1");
        }
        Jugar("mouse up", "wait 1");
        Assert.Contains("¡Perdiste! Precisión alcanzada: 60.0%", Salida);

        // A lost attempt draws nothing more until Restart, which keeps the reference points.
        Jugar("mouse down", "wait 1", "mouse 1147 540", "wait 1", "mouse up", "wait 1");
        // A single stroke shows that the drawing after the loss added nothing.
        Assert.Single(Hijos("Strokes"));
        Jugar("click Restart", "wait 1", "mouse 773 540", "wait 1", "mouse down", "wait 1");
        // The loop visits 820 to 1102 in steps of 47. With the start at 773 that gives 8 points on
        // the path, and the stray point makes 9.
        for (int x = 820; x <= 1147; x += 47)
        {
            Jugar($"mouse {x} 540", "wait 1");
        }
        // A still cursor adds no points, so one stray point keeps the win.
        Jugar("mouse 1147 640", "wait 20", "mouse up", "wait 1");
        Assert.Contains("8/9 | 5/5", Salida);
        Assert.Contains("¡Ganaste!", Salida);
    }

    [Fact]
    public void KnockbackOverridesInputAndDecaysOnTheGround()
    {
        Empezar();
        var jugador = Jugador.GetComponent<PlayerController>();
        Rigidbody cuerpo = Jugador.GetComponent<Rigidbody>();
        Jugar("move -1 0");
        jugador.EstablecerEmpujeDireccion(6f, Vector3.right);
        Jugar("wait 2");
        // Ground decay multiplies the push by 0.9 each frame, so after two frames it is 6 × 0.81 =
        // 4.86, despite the input of -1.
        Assert.Equal(6f * 0.9f * 0.9f, cuerpo.linearVelocity.x, 2);
        Assert.Equal("Hurt_Ground", Estado(Jugador));

        // A second push waits for the hurt time to end, unless it ignores it.
        jugador.EstablecerEmpujeDireccion(20f, Vector3.back);
        // While the hurt time runs, a second push leaves the velocity unchanged.
        Assert.Equal(0f, cuerpo.linearVelocity.z);
        jugador.EstablecerEmpujeDireccion(20f, Vector3.back, true);
        Assert.Equal(-20f, cuerpo.linearVelocity.z);

        Jugar("wait 20");
        Assert.True(jugador.CanBeHurted());
        // Once the hurt time is over, the held input drives the player at -8 again.
        Assert.Equal(-8f, cuerpo.linearVelocity.x, 2);

        // A push set by EstablecerEmpuje ignores input until it is ended.
        jugador.EstablecerEmpuje(0f, true);
        Jugar("wait 20");
        // The velocity stays above -1 even though the input still asks for -1.
        Assert.True(cuerpo.linearVelocity.x > -1f);
        jugador.EstablecerEmpuje(0f, false);
        Jugar("wait 1");
        Assert.Equal(-8f, cuerpo.linearVelocity.x, 2);
    }

    [Fact]
    public void StepsOnGrassSoundLikeGrass()
    {
        Empezar();
        Andar(1, 0, 45);
        Jugar("move 1 0", "wait 30");
        Assert.True(Suena("GrassStep1") || Suena("GrassStep2"));
        Assert.False(Suena("BrickStep1") || Suena("BrickStep2"));
    }

    [Fact]
    public void WithoutATransitionManagerTheSceneLoadsAtOnce()
    {
        // OnDestroy clears SceneTransitionManager.Instance, and the frame that follows lets the
        // destroy take effect.
        Object.Destroy(Buscar("SceneTransitionManager"));
        Jugar("wait 1");
        SceneLoader.Instance.LoadSceneWithTransition("LevelIntermedio1");
        Jugar("wait 1");
        Assert.Equal("LevelIntermedio1", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("Loading scene with transition", Salida);
    }
}
