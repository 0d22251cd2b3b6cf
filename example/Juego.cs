/*
 * Drives the game from text. Iniciar registers the scenes once, resets time, the random seed and
 * the mouse, loads StartLevel and runs two frames. Ejecutar turns each typed line into input on
 * the player's actions, on the mouse or on a button, or into frames to run; within it, only wait
 * advances the engine. Pantalla renders the active scene's object tree as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the scenes, runs frames and feeds the typed commands to the
/// player's actions, the mouse and the buttons.
/// </summary>
public static class Juego
{
    const string Ayuda = "Commands: move X Y | press ACTION | release ACTION | mouse X Y | mouse down | mouse up | click NAME | submit | wait N | look";

    /// <summary>
    /// Set by Application.quitting; Program's read loop stops once it is true.
    /// </summary>
    public static bool Terminado { get; private set; }
    private static bool registrado;

    public static void Iniciar()
    {
        // Registration and the quitting handler happen only once, so a second Iniciar adds no
        // second handler; the lines after this block reset what a previous run may have left, such
        // as a timeScale of 0 from a pause or a held mouse button.
        if (!registrado)
        {
            Escenas.Registrar();
            Application.quitting += () => Terminado = true;
            registrado = true;
        }
        Terminado = false;
        Time.timeScale = 1f;
        // A fixed seed of 0 makes every run's random draws repeat.
        UnityEngine.Random.InitState(0);
        Mouse.current.position.Set(Vector2.zero);
        if (Mouse.current.leftButton.isPressed)
        {
            Mouse.current.leftButton.Release();
        }
        SceneManager.LoadScene("StartLevel");
        // The load, then the first frame, as before anything shows on screen.
        Engine.Step(2);
    }

    public static void Ejecutar(string linea)
    {
        // Empty entries are dropped, so "  wait   3" splits into wait and 3, and a blank line does
        // nothing.
        string[] partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0) return;
        try
        {
            switch (partes[0])
            {
                case "move":
                    Accion("Move").Hold(new Vector2(Numero(partes[1]), Numero(partes[2])));
                    break;
                case "press":
                    Accion(partes[1]).Press();
                    break;
                case "release":
                    Accion(partes[1]).Release();
                    break;
                // The down and up guards are checked before the plain mouse case, which reads X
                // and Y; "mouse 5" falls through to that case and fails on the missing Y.
                case "mouse" when partes[1] == "down":
                    Mouse.current.leftButton.Press();
                    break;
                case "mouse" when partes[1] == "up":
                    Mouse.current.leftButton.Release();
                    break;
                case "mouse":
                    Mouse.current.position.Set(new Vector2(Numero(partes[1]), Numero(partes[2])));
                    break;
                case "click":
                    // Buttons are found by object name, which Boton also uses as the label.
                    Pulsar(GameObject.Find(partes[1]), partes[1]);
                    break;
                case "submit":
                    // Presses whatever the event system has selected, such as the button Pausa
                    // selects when a panel opens.
                    Pulsar(EventSystem.current?.currentSelectedGameObject, "selected");
                    break;
                case "wait":
                    Engine.Step(int.Parse(partes[1]));
                    break;
                case "look":
                    Console.Write(Pantalla());
                    break;
                default:
                    Console.WriteLine(Ayuda);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing argument or an unparsable number prints the help instead of ending the
            // loop.
            Console.WriteLine(Ayuda);
        }
        catch (KeyNotFoundException e)
        {
            // An action name the asset lacks makes the actions lookup throw KeyNotFoundException,
            // and its message is shown.
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    private static float Numero(string texto) => float.Parse(texto, CultureInfo.InvariantCulture);

    private static InputAction Accion(string nombre)
        => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>().actions[nombre];

    private static void Pulsar(GameObject boton, string nombre)
    {
        if (boton == null || boton.GetComponent<Button>() == null)
        {
            Console.WriteLine("No button " + nombre + " on screen");
            return;
        }
        // Calls the button's listeners directly, with no pointer event.
        boton.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The screen as text: the scene, the time scale, the selection, then each active object
    /// under its parent with its position and what it shows.
    /// </summary>
    public static string Pantalla()
    {
        var texto = new StringBuilder();
        GameObject seleccion = EventSystem.current?.currentSelectedGameObject;
        // For example: scene StartLevel | time scale 0 | selected Resume.
        texto.AppendLine($"scene {SceneManager.GetActiveScene().name} | time scale {Time.timeScale:0.##} | selected {(seleccion == null ? "none" : seleccion.name)}");
        foreach (GameObject raiz in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Describir(raiz, 0, texto);
        }
        return texto.ToString();
    }

    private static void Describir(GameObject objeto, int nivel, StringBuilder texto)
    {
        // Returning here skips the whole subtree, so children of an inactive object never appear,
        // even if they are active themselves.
        if (!objeto.activeSelf) return;
        // Indents two spaces per level of depth.
        texto.Append(new string(' ', 2 * nivel)).Append(objeto.name).Append(' ').Append(objeto.transform.position);
        foreach (Component componente in new Component[] {
            objeto.GetComponent<Text>(), objeto.GetComponent<TextMeshPro>(), objeto.GetComponent<TextMeshProUGUI>(),
            objeto.GetComponent<Slider>(), objeto.GetComponent<Animator>(), objeto.GetComponent<AudioSource>(),
            objeto.GetComponent<CinemachineCamera>() })
        {
            // Missing components are null and fall to the empty case; an AudioSource shows its
            // playing clip first, else its last one-shot clip, else nothing.
            texto.Append(componente switch
            {
                Text t => $" \"{t.text}\"",
                TextMeshPro t => $" \"{t.text}\"",
                TextMeshProUGUI t => $" \"{t.text}\"",
                Slider s => " value " + s.value.ToString("0.##", CultureInfo.InvariantCulture),
                Animator a => " state " + a.GetCurrentAnimatorClipInfo(0)[0].clip?.name,
                AudioSource { isPlaying: true } s => " playing " + s.clip.name,
                AudioSource { oneShotClip: not null } s => " playing " + s.oneShotClip.name,
                CinemachineCamera c => " priority " + c.Priority,
                _ => "",
            });
        }
        texto.AppendLine();
        foreach (Transform hijo in objeto.transform)
        {
            Describir(hijo.gameObject, nivel + 1, texto);
        }
    }
}
