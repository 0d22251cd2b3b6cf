/*
 * Runs a map-tracing minigame in which the player draws strokes over a set of reference points,
 * and each finished stroke scores the whole drawing. The pencil follows the mouse while it moves
 * inside the view; otherwise the Move action steers it. The left mouse button or the Jump action
 * starts, extends and ends strokes. All points are stored relative to the main camera's position.
 * A score at or above precisionParaVictoria unlocks the temple door, shows the pause map, hides
 * the win objects and frees the player. A lower score shows the lose objects until ResetearTrazos
 * is called.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DrawLineMap : MonoBehaviour
{
    [Header("1. Referencia a los Puntos del Mono")]
    public Transform contenedorPuntosReferencia;
    /// <summary>
    /// Maximum camera-relative distance at which a drawn point and a reference point count as
    /// matching.
    /// </summary>
    public float radioTolerancia = 0.25f;
    /// <summary>
    /// Minimum spacing between successive recorded points; shorter moves add nothing.
    /// </summary>
    public float distanciaMinimaEntrePuntos = 0.1f;

    [Header("2. Configuración del Dibujo")]
    public GameObject linePrefab;
    private LineRenderer lineaActual;

    [Header("3. Contenedor de Trazos Dibujados")]
    public Transform contenedorTrazos;

    [Header("4. Puerta del Templo a Desbloquear")]
    [Tooltip("Arrastra aquí el objeto que tiene el script EntradaTemploInteractable para que se desbloquee al ganar")]
    public EntradaTemploInteractable puertaTemplo;

    [Header("5. Mapa en la Pantalla de Pausa")]
    [Tooltip("Arrastra aquí el objeto correspondiente al mapa que se mostrará en la pantalla de pausa")]
    public GameObject mapaUIPausa;

    [Header("6. Lapiz")]
    [Tooltip("Arrastra aquí el objeto del lapiz que se mostrará encima del punto donde se está dibujando")]
    public GameObject manoLapiz;

    // Configuración de precisión
    [Tooltip("Porcentaje mínimo de precisión para ganar (ej. 70%)")]
    public float precisionParaVictoria = 70f;

    // Listas para almacenar los puntos procesados para la validación matemática
    private List<Vector2> puntosReferencia = new List<Vector2>();
    /// <summary>
    /// Holds every point of every stroke since the last reset, so scoring covers all strokes and
    /// not only the last one.
    /// </summary>
    private List<Vector2> todosLosPuntosDibujados = new List<Vector2>();

    /// <summary>
    /// Pencil position in screen pixels, driven either by the mouse or by the Move action.
    /// </summary>
    Vector2 currentMousePosition;
    Vector2 mouseLastPosition;
    /// <summary>
    /// Last mouse position the pencil accepted, used to detect real mouse movement.
    /// </summary>
    Vector2 mouseActiveLastPosition;
    /// <summary>
    /// Pixels per second for stick-driven movement; it uses unscaled time, so the pencil still
    /// moves when timeScale is 0.
    /// </summary>
    public float velocidadLapiz = 1f;
    public PlayerInput playerInput;

    // Sistema de tiempo
    private float tiempoRestante;
    /// <summary>
    /// Set after any score; Update does nothing until ResetearTrazos clears it.
    /// </summary>
    private bool juegoTerminado = false;

    public GameObject[] gobjectsToDeactivateWin;
    public GameObject[] gobjectsToDeactivateLose;
    public GameObject RestartInitialButton;

    void Start()
    {
        CargarPuntosDeReferencia();
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so both load the references on first enable; later enables
        // reload them against the camera's current position.
        CargarPuntosDeReferencia();
    }

    void Update()
    {
        // Validar si el nivel ya terminó para detener la lectura
        if (juegoTerminado) return;

        // Descontar el tiempo
        if (tiempoRestante > 0)
        {
            tiempoRestante -= Time.deltaTime;
            if (tiempoRestante <= 0)
            {
                tiempoRestante = 0;
            }
        }

        if (Mouse.current != null)
        {
            Vector2 mousePos = Mouse.current.position.ReadValue();
            Vector2 viewportMousePos = Camera.main.ScreenToViewportPoint(mousePos);

            // The mouse drives the pencil only when it is inside the viewport and has moved.
            // Otherwise Move input nudges the pencil, clamped to the screen: at velocidadLapiz
            // 300, full right input moves it 5 px in a 1/60 s frame.
            if (!(viewportMousePos.x < 0 || viewportMousePos.x > 1 || viewportMousePos.y < 0 || viewportMousePos.y > 1)
                && (mousePos - mouseActiveLastPosition).magnitude > float.Epsilon)
            {
                currentMousePosition = mousePos;
                mouseActiveLastPosition = currentMousePosition;
                Vector2 mousePosActiveWorld = ObtenerPosicionMouseMundo();
                manoLapiz.transform.position = new Vector3(mousePosActiveWorld.x, mousePosActiveWorld.y, manoLapiz.transform.position.z);
            }
            else
            {
                currentMousePosition += velocidadLapiz * Time.unscaledDeltaTime * playerInput.actions["Move"].ReadValue<Vector2>().normalized;
                currentMousePosition.x = Math.Clamp(currentMousePosition.x, 0, Screen.width);
                currentMousePosition.y = Math.Clamp(currentMousePosition.y, 0, Screen.height);
                Vector2 mousePosWorld = ObtenerPosicionMouseMundo();
                manoLapiz.transform.position = new Vector3(mousePosWorld.x, mousePosWorld.y, manoLapiz.transform.position.z);
            }

            // Mouse and Jump feed the same stroke; releasing either one ends lineaActual and
            // scores the drawing.
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                EmpezarNuevoTrazo();
            }
            if (Mouse.current.leftButton.isPressed && lineaActual != null)
            {
                ActualizarTrazoActual();
            }
            if (Mouse.current.leftButton.wasReleasedThisFrame)
            {
                lineaActual = null;
                CalcularYVerificarVictoria();
            }
            if (playerInput.actions["Jump"].WasPressedThisFrame())
            {
                EmpezarNuevoTrazo();
            }
            if (playerInput.actions["Jump"].IsPressed() && lineaActual != null)
            {
                ActualizarTrazoActual();
            }
            if (playerInput.actions["Jump"].WasReleasedThisFrame())
            {
                lineaActual = null;
                CalcularYVerificarVictoria();
            }
        }
        else
        {
            currentMousePosition += velocidadLapiz * Time.unscaledDeltaTime * playerInput.actions["Move"].ReadValue<Vector2>().normalized;
            currentMousePosition.x = Math.Clamp(currentMousePosition.x, 0, Screen.width);
            currentMousePosition.y = Math.Clamp(currentMousePosition.y, 0, Screen.height);
            Vector2 mousePosWorld = ObtenerPosicionMouseMundo();
            manoLapiz.transform.position = new Vector3(mousePosWorld.x, mousePosWorld.y, manoLapiz.transform.position.z);

            if (playerInput.actions["Jump"].WasPressedThisFrame())
            {
                EmpezarNuevoTrazo();
            }
            if (playerInput.actions["Jump"].IsPressed() && lineaActual != null)
            {
                ActualizarTrazoActual();
            }
            if (playerInput.actions["Jump"].WasReleasedThisFrame())
            {
                lineaActual = null;
                CalcularYVerificarVictoria();
            }
        }

        mouseLastPosition = currentMousePosition;
    }

    void CargarPuntosDeReferencia()
    {
        puntosReferencia.Clear();
        foreach (Transform hijo in contenedorPuntosReferencia)
        {
            // References are stored relative to the camera, the same way AgregarPuntoATrazo stores
            // drawn points.
            puntosReferencia.Add((Vector2)(hijo.position - Camera.main.transform.position));
        }
    }

    void EmpezarNuevoTrazo()
    {
        // Each stroke gets its own LineRenderer under contenedorTrazos, so ResetearTrazos can
        // destroy them all.
        GameObject nuevaLineaObj = Instantiate(linePrefab);
        if (contenedorTrazos != null)
        {
            nuevaLineaObj.transform.SetParent(contenedorTrazos);
        }

        lineaActual = nuevaLineaObj.GetComponent<LineRenderer>();
        lineaActual.positionCount = 0;

        // The first point is added at once, so a click without movement still records a point.
        AgregarPuntoATrazo(ObtenerPosicionMouseMundo());
    }

    void ActualizarTrazoActual()
    {
        Vector2 posicionMundoMouse = ObtenerPosicionMouseMundo();

        if (todosLosPuntosDibujados.Count > 0)
        {
            // Distance is measured from the last recorded point of any stroke. With spacing 0.1, a
            // 0.05 move adds nothing and a 0.15 move adds a point.
            float distancia = Vector2.Distance(todosLosPuntosDibujados[todosLosPuntosDibujados.Count - 1], posicionMundoMouse - (Vector2)Camera.main.transform.position);

            if (distancia > distanciaMinimaEntrePuntos)
            {
                AgregarPuntoATrazo(posicionMundoMouse);
            }
        }
        else
        {
            AgregarPuntoATrazo(posicionMundoMouse);
        }
    }

    void AgregarPuntoATrazo(Vector2 punto)
    {
        lineaActual.positionCount++;
        // The point takes z from the stroke container so the line lies on that plane.
        lineaActual.SetPosition(lineaActual.positionCount - 1, new Vector3(punto.x, punto.y, contenedorTrazos.position.z));

        // The stored value is the line point minus the camera position, with z dropped.
        todosLosPuntosDibujados.Add((Vector2)(lineaActual.GetPosition(lineaActual.positionCount - 1) - Camera.main.transform.position));
    }

    Vector2 ObtenerPosicionMouseMundo()
    {
        // Only the z gap to the stroke plane is used as depth, so ScreenToWorldPoint lands on that
        // plane.
        float distanciaCamara = Mathf.Abs(contenedorTrazos.position.z - Camera.main.transform.position.z);

        Vector3 posicionRatonPantalla = new Vector3(currentMousePosition.x, currentMousePosition.y, distanciaCamara);
        return (Vector2)Camera.main.ScreenToWorldPoint(posicionRatonPantalla);
    }

    void CalcularYVerificarVictoria()
    {
        // With no references or nothing drawn, this returns without scoring and the game does not
        // end.
        if (puntosReferencia.Count == 0 || todosLosPuntosDibujados.Count == 0)
        {
            return;
        }

        // Two shares are counted: drawn points near some reference, which penalises off-path
        // scribbles, and references reached by some drawn point, which penalises an incomplete
        // trace.
        int puntosDibujadosValidos = 0;
        int puntosReferenciaCubiertos = 0;

        foreach (Vector2 punto in todosLosPuntosDibujados)
        {
            foreach (Vector2 referencia in puntosReferencia)
            {
                if (Vector2.Distance(referencia, punto) <= radioTolerancia)
                {
                    puntosDibujadosValidos++;
                    break;
                }
            }
        }

        foreach (Vector2 referencia in puntosReferencia)
        {
            foreach (Vector2 punto in todosLosPuntosDibujados)
            {
                if (Vector2.Distance(referencia, punto) <= radioTolerancia)
                {
                    puntosReferenciaCubiertos++;
                    break;
                }
            }
        }

        // With 80 of 100 points valid and 9 of 10 references covered, the score is 0.8 × 0.9 × 100
        // = 72 and passes the default 70. With 90/100 and 7/10 the score is 63 and fails.
        float precisionCruzada = ((float)puntosDibujadosValidos / todosLosPuntosDibujados.Count) * ((float)puntosReferenciaCubiertos / puntosReferencia.Count) * 100f;
        Debug.Log($"{puntosDibujadosValidos}/{todosLosPuntosDibujados.Count} | {puntosReferenciaCubiertos}/{puntosReferencia.Count}");
        if (precisionCruzada >= precisionParaVictoria)
        {
            Debug.Log($"¡Ganaste! Precisión alcanzada: {precisionCruzada:F1}%");
            juegoTerminado = true; // Se detiene el tiempo y los dibujos

            if (puertaTemplo != null)
            {
                puertaTemplo.tieneElMapa = true;
            }

            if (mapaUIPausa != null)
            {
                mapaUIPausa.SetActive(true);
            }

            foreach (GameObject obj in gobjectsToDeactivateWin)
            {
                obj.SetActive(false);
            }

            if(GameObject.FindGameObjectWithTag("Player").TryGetComponent(out PlayerController jugador))
            {
                jugador.PuedeMoverse = true;
            }
        }
        else
        {
            Debug.Log($"¡Perdiste! Precisión alcanzada: {precisionCruzada:F1}%");
            // A loss also ends input, and drawing stays stopped until ResetearTrazos is called.
            juegoTerminado = true; // Se detiene el tiempo y los dibujos

            foreach (GameObject obj in gobjectsToDeactivateLose)
            {
                obj.SetActive(true);
            }

            // Selects the restart button so non-mouse navigation works.
            EventSystem.current.SetSelectedGameObject(RestartInitialButton);
        }
    }

    /// <summary>
    /// Clears strokes and points, re-enables input and hides the lose objects. Destroy takes effect
    /// at the end of the frame, so the loop over children stays valid. Reference points are not
    /// reloaded here.
    /// </summary>
    public void ResetearTrazos()
    {
        if (contenedorTrazos != null)
        {
            foreach (Transform hijo in contenedorTrazos)
            {
                Destroy(hijo.gameObject);
            }
        }
        todosLosPuntosDibujados.Clear();
        lineaActual = null;

        juegoTerminado = false;
        
        foreach (GameObject obj in gobjectsToDeactivateLose)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }
}
