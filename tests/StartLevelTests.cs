/*
 * Plays StartLevel through the inherited helpers of Partida, feeding input as text commands to
 * Jugar and checking scene objects found by name with Buscar. Each test is a separate [Fact] and
 * most begin with Empezar. The tests cover the menu and pause panels, the trace minigame that
 * grants the map, player movement, sounds, shadow, platforms, the death zone, the temple and the
 * level exits. Juego.Iniciar is called mid-test wherever a second scenario follows in the same
 * method.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class StartLevelTests : Partida
{
    /// <summary>
    /// Name of the UI object the EventSystem has selected, or null when nothing is selected, which
    /// is what is asserted once play starts.
    /// </summary>
    private static string Seleccion => EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>
    /// Before Start the player cannot move, the Credits and Settings panels each return focus to
    /// Start, and Start hands control to the player.
    /// </summary>
    [Fact]
    public void MainMenuSwitchesPanelsAndStartFreesThePlayer()
    {
        Assert.True(Buscar("StartPanel").activeSelf);
        Andar(1, 0, 10);
        // Ten steps of input leave x at 0 to two decimals, so movement is locked while the menu is
        // up.
        Assert.Equal(0f, Jugador.transform.position.x, 2);

        Jugar("click Credits");
        Assert.True(Buscar("CreditsPanel").activeSelf);
        Assert.False(Buscar("StartPanel").activeSelf);
        Assert.Equal("Back", Seleccion);
        Jugar("submit");
        Assert.True(Buscar("StartPanel").activeSelf);
        Assert.Equal("Start", Seleccion);

        Jugar("click Settings");
        Assert.True(Buscar("SettingsPanel").activeSelf);
        // Settings selects its second child rather than a button found by name.
        Assert.Same(Hijos("SettingsPanel")[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Jugar("submit");
        Assert.False(Buscar("SettingsPanel").activeSelf);
        Assert.Equal("Start", Seleccion);

        // One wait after submitting on Start is needed before the panel closes and the selection
        // clears.
        Jugar("submit", "wait 1");
        Assert.False(Buscar("StartPanel").activeSelf);
        Assert.Null(Seleccion);
        Andar(1, 0, 10);
        Assert.True(Jugador.transform.position.x > 1f);

        Juego.Iniciar();
        Jugar("click Exit");
        Assert.True(Juego.Terminado);
    }

    [Fact]
    public void PauseStopsTimeOnlyAfterStart()
    {
        // Pause is ignored before the game has started.
        Jugar("press Pause", "wait 1");
        Assert.False(Pausa.Instance.IsPaused);

        Empezar();
        Andar(-1, 0, 40);
        Jugar("press Interact", "wait 1");
        Assert.True(Buscar("TracePanel").activeSelf);
        Jugar("press Pause", "wait 1");
        Assert.True(Pausa.Instance.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Buscar("PausePanel").activeSelf);
        Assert.Equal("Resume", Seleccion);
        Assert.False(Buscar("TracePanel").activeSelf);
        Assert.False(Buscar("MapUI").activeSelf);

        Jugar("click Settings");
        Assert.True(Buscar("SettingsPanel").activeSelf);
        Jugar("click Back");
        Assert.False(Buscar("SettingsPanel").activeSelf);
        Assert.Equal("Resume", Seleccion);

        Jugar("press Pause", "wait 1");
        Assert.False(Pausa.Instance.IsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Buscar("PausePanel").activeSelf);
        Assert.True(Buscar("TracePanel").activeSelf);
        Assert.True(Buscar("MapUI").activeSelf);

        // Same keyboard trace as the win in the tracing test: start at 773,540, hold Jump and
        // steer right for 57 waits.
        Jugar("mouse 773 540", "wait 1", "press Jump", "move 1 0", "wait 57", "release Jump", "move 0 0", "wait 1");
        Assert.Contains("¡Ganaste!", Salida);
        Assert.True(Jugador.GetComponent<PlayerController>().PuedeMoverse);
        // After a won trace, a pause shows no panel again.
        Jugar("press Pause", "wait 1", "press Pause", "wait 1");
        Assert.False(Buscar("TracePanel").activeSelf);
        Assert.False(Buscar("MapUI").activeSelf);
    }

    [Fact]
    public void PlayerWalksJumpsAndFallsWithHisSounds()
    {
        Empezar();
        Jugar("move 1 0", "wait 30");
        // Thirty waits of walking cover 4 units, i.e. 8 units per 60 waits; rotation y is 0 facing
        // right and 180 facing left.
        Assert.Equal(4f, Jugador.transform.position.x, 0);
        Assert.Equal(0f, Jugador.transform.rotation.eulerAngles.y, 1);
        Assert.Equal("Walk_Front", Estado(Jugador));
        Assert.True(Suena("BrickStep1") || Suena("BrickStep2"));

        Jugar("move -1 0", "wait 2", "press Jump", "wait 2");
        Assert.Equal(180f, Jugador.transform.rotation.eulerAngles.y, 1);
        Assert.Equal("Jump_Front", Estado(Jugador));
        Assert.Contains("Jump", Salida);
        Assert.True(Suena("Jump"));
        float x = Jugador.transform.position.x;
        Jugar("wait 1");
        // In the air he is 1.2 times as fast.
        Assert.Equal(9.6f / 60f, x - Jugador.transform.position.x, 2);

        Jugar("release Jump", "wait 1");
        // Releasing Jump early cuts the rise, leaving upward velocity below 2.
        Assert.True(Jugador.GetComponent<Rigidbody>().linearVelocity.y < 2f);
        Jugar("move 0 0", "wait 30");
        // 0.8 is the height he rests at on the ground, also checked after a respawn.
        Assert.Equal(0.8f, Jugador.transform.position.y, 2);
        Assert.Equal("Idle_Front", Estado(Jugador));
        Assert.False(Suena("Jump"));

        // A full jump goes higher; a second press in the air does nothing.
        Jugar("press Jump", "wait 4", "press Jump", "wait 4");
        Assert.True(Jugador.transform.position.y > 1.2f);
        Assert.Equal(2, Salida.Split('\n').Count(l => l.Trim() == "Jump"));
    }

    /// <summary>
    /// The prompt text includes the key bound to Interact, hides when he walks away or uses it, and
    /// using it locks movement.
    /// </summary>
    [Fact]
    public void InteractableShowsItsMessageWithTheBindingAndIsUsed()
    {
        Empezar();
        Andar(-1, 0, 40);
        GameObject mensaje = Buscar("OverHeadMsg");
        Assert.True(mensaje.activeSelf);
        Assert.Equal("Press E to read the map", mensaje.GetComponent<TextMeshPro>().text);
        Andar(1, 0, 20);
        Assert.False(mensaje.activeSelf);

        Andar(-1, 0, 20);
        Jugar("press Interact", "wait 1");
        Assert.True(Buscar("TracePanel").activeSelf);
        Assert.False(mensaje.activeSelf);
        Assert.False(Jugador.GetComponent<PlayerController>().PuedeMoverse);
    }

    [Fact]
    public void TracingThePathWinsAndAStrokeAwayLosesUntilRestart()
    {
        Empezar();
        Andar(-1, 0, 40);
        // A horizontal stroke from 773,900 to 1147,900, away from the path, is enough to lose and
        // leaves one child under Strokes.
        Jugar("press Interact", "wait 1", "mouse 773 900", "wait 1", "mouse down", "wait 1", "mouse 1147 900", "wait 1", "mouse up", "wait 1");
        Assert.Contains("¡Perdiste!", Salida);
        Assert.True(Buscar("LosePanel").activeSelf);
        Assert.Equal("Restart", EventSystem.current.currentSelectedGameObject.name);
        Assert.Single(Hijos("Strokes"));

        // Submitting on the selected Restart button closes the lose panel and removes every
        // stroke.
        Jugar("submit", "wait 1");
        Assert.False(Buscar("LosePanel").activeSelf);
        Assert.Empty(Hijos("Strokes"));

        // With the keyboard: Jump holds the pencil down while Move steers it.
        Jugar("mouse 773 540", "wait 1", "press Jump", "move 1 0", "wait 57", "release Jump", "move 0 0", "wait 1");
        Assert.Contains("¡Ganaste!", Salida);
        // Winning sets tieneElMapa on the temple entrance and shows the map in the pause menu.
        Assert.True(Buscar("TempleEntrance").GetComponent<EntradaTemploInteractable>().tieneElMapa);
        Assert.True(Buscar("PauseMap").activeSelf);
        Assert.False(Buscar("TracePanel").activeSelf);
        Assert.False(Buscar("MapUI").activeSelf);
        Assert.True(Jugador.GetComponent<PlayerController>().PuedeMoverse);
    }

    [Fact]
    public void TempleOpensOnlyWithTheMap()
    {
        Empezar();
        Andar(0, 1, 80);
        Assert.Equal("Find the map!", Buscar("OverHeadMsg").GetComponent<TextMeshPro>().text);
        // Seventy waits pass without a scene change, so without the map Interact only logs the
        // refusal.
        Jugar("press Interact", "wait 70");
        Assert.Contains("No puedes entrar", Salida);
        Assert.Equal("StartLevel", SceneManager.GetActiveScene().name);

        Juego.Iniciar();
        GanarMapa();
        Andar(1, 0, 40);
        Andar(0, 1, 80);
        Assert.Equal("Press E", Buscar("OverHeadMsg").GetComponent<TextMeshPro>().text);
        // After 30 waits the fade is showing but the scene is still StartLevel; 40 more waits
        // bring LevelIntermedio1.
        Jugar("press Interact", "wait 30");
        Assert.True(Buscar("Fade").activeSelf);
        Assert.Equal("StartLevel", SceneManager.GetActiveScene().name);
        Jugar("wait 40");
        Assert.Equal("LevelIntermedio1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TextsShowTheBindingTheIndicatorAndHideTheInitialText()
    {
        // The jump hint shows the Jump binding already before Start.
        Assert.Equal("Press Space to jump", Buscar("JumpText").GetComponent<TextMeshProUGUI>().text);
        Empezar();
        Andar(-1, 1, 50);
        Assert.True(Buscar("Indicator").activeSelf);
        Andar(1, 0, 30);
        Assert.False(Buscar("Indicator").activeSelf);
        Assert.True(Buscar("InitialText").activeSelf);
        // The initial text stays up at least until the walks above end and is gone after 220 more
        // waits.
        Jugar("wait 220");
        Assert.False(Buscar("InitialText").activeSelf);
    }

    [Fact]
    public void MusicKeepsAClipThatPlaysAndStops()
    {
        AudioSource musica = Buscar("Music").GetComponent<AudioSource>();
        AudioClip inicio = musica.clip;
        Assert.True(Suena("StartMusic"));
        // A new clip object named StartMusic leaves the playing clip in place and looping, while
        // one named Other replaces it.
        AudioManager.Instance.PlayAudioIfNoPlaying(AudioClip.Create("StartMusic", 44100, 1, 44100, false), false);
        Assert.Same(inicio, musica.clip);
        Assert.True(musica.loop);
        AudioManager.Instance.PlayAudioIfNoPlaying(AudioClip.Create("Other", 44100, 1, 44100, false), false);
        Assert.True(Suena("Other"));
        // StopAudio both stops the source and clears its clip.
        AudioManager.Instance.StopAudio();
        Assert.False(musica.isPlaying);
        Assert.Null(musica.clip);
    }

    [Fact]
    public void ShadowLiesUnderThePlayerAndHidesOverNothing()
    {
        Empezar();
        Jugar("press Jump", "wait 5");
        Assert.True(Jugador.transform.position.y > 1f);
        // In mid-jump the shadow stays on the ground at y 0 under his x.
        Assert.Equal(0f, Buscar("Shadow").transform.position.y, 2);
        Assert.Equal(Jugador.transform.position.x, Buscar("Shadow").transform.position.x, 2);
        // Far outside the level, nothing lies below him.
        Jugador.transform.position = new Vector3(200, 0.8f, 0);
        Jugar("wait 1");
        Assert.False(Buscar("Shadow").activeSelf);
    }

    [Fact]
    public void PlatformCarriesThePlayerWhileHeStandsOnIt()
    {
        Empezar();
        // Walking 150 forward and 70 right puts him on the moving platform, which becomes his
        // parent while he stands there; walking 40 further right clears it.
        Andar(0, 1, 150);
        Andar(1, 0, 70);
        Assert.Same(Buscar("MovingPlatform").transform, Jugador.transform.parent);
        Assert.Equal(0.9f, Jugador.transform.position.y, 1);
        Andar(1, 0, 40);
        Assert.Null(Jugador.transform.parent);
    }

    [Fact]
    public void DeathZoneRespawnsThePlayerHurt()
    {
        Empezar();
        // Walking left for 150 waits falls into the death zone; the respawn puts him back at z 0
        // and right of x -15, and one wait later he cannot be hurt.
        Jugar("move -1 0", "wait 150", "move 0 0");
        Assert.Contains("Respawn", Salida);
        Assert.Equal(0f, Jugador.transform.position.z, 1);
        Assert.True(Jugador.transform.position.x > -15f);
        Jugar("wait 1");
        Assert.False(Jugador.GetComponent<PlayerController>().CanBeHurted());

        // It lies under the whole level: a fall off the front edge respawns him too.
        Juego.Iniciar();
        Empezar();
        // Walking toward the front edge for 120 waits and settling for 60 must end back at rest
        // height 0.8 and in front of z -10.
        Jugar("move 0 -1", "wait 120", "move 0 0", "wait 60");
        Assert.Equal(0.8f, Jugador.transform.position.y, 1);
        Assert.True(Jugador.transform.position.z > -10f);
    }

    [Fact]
    public void NextlevelLoadsTheFirstIntermediateLevel()
    {
        Empezar();
        // Walking 210 forward and 85 right reaches the exit that loads LevelIntermedio1.
        Andar(0, 1, 210);
        Jugar("move 1 0", "wait 85");
        Assert.Equal("LevelIntermedio1", SceneManager.GetActiveScene().name);
    }
}
