using System;

/// <summary>
/// The start: loads StartLevel and plays it from typed commands, one a line, until the input
/// ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Juego.Iniciar();
        string linea;
        while (!Juego.Terminado && (linea = Console.ReadLine()) != null)
        {
            Juego.Ejecutar(linea);
        }
    }
}
