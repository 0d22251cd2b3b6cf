/*
 * Temple door interactable that loads the next scene only after tieneElMapa is set, which
 * DrawLineMap does on a winning trace. Each frame it sets Msg to the with-map or without-map
 * prompt. While the map is missing, Interact returns false and loads nothing.
 */
using UnityEngine;

public class EntradaTemploInteractable : Interactable
{
    [Header("Configuración del Nivel")]
    public string nombreEscenaSiguiente = "LevelIntermedio1";

    [Header("Validación")]
    public bool tieneElMapa = false;

    [Header("Textos a mostrar")]
    public string mensajeSinMapa = "Find the map!";
    public string mensajeConMapa = "Press E";

    private void Update()
    {
        if (tieneElMapa)
        {
            Msg = mensajeConMapa;
            return;
        }
        Msg = mensajeSinMapa;
    }

    public override bool Interact()
    {
        if (tieneElMapa)
        {
            Debug.Log("Entrando al templo...");

            // With no SceneLoader this still returns true, but no scene is loaded.
            if (SceneLoader.Instance != null)
            {
                SceneLoader.Instance.LoadSceneWithTransition(nombreEscenaSiguiente);
            }
            return true;
        }
        else
        {
            Debug.Log("No puedes entrar, necesitas encontrar el mapa.");
            return false;
        }
    }
}
