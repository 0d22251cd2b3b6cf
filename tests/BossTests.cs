/*
 * Plays the boss level end to end through scripted input. The constructor goes to the intermediate
 * level and takes the -1 door three times, and most tests then start the fight through
 * EmpezarPelea. State is read back in several ways: by object name, by private field through
 * reflection, by the animator's current clip, by the audio sources, and by the text the game
 * writes to the console. Pelear steers the player frame by frame until a condition holds. The
 * attack-choice test calls the boss's private selector directly to sample its results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BossTests : Partida
{
    public BossTests()
    {
        IrAlNivelIntermedio();
        // Each door use is followed by 70 frames, so every test begins wherever the third -1 door
        // leads.
        for (int i = 0; i < 3; i++)
        {
            UsarPuerta(-1);
            Jugar("wait 70");
        }
    }

    /// <summary>
    /// The boss is looked up by name on each access, so the reference always comes from the
    /// currently active scene.
    /// </summary>
    private static BossController Jefe => Buscar("Boss").GetComponent<BossController>();

    private static float Vida => Campo<float>(Jefe, "currentHP");

    /// <summary>
    /// Walks forward for 20 frames, stops, and presses and releases Interact. The last frame lets
    /// the press be handled, which the first test shows starts the fight.
    /// </summary>
    private static void EmpezarPelea() => Jugar("move 0 1", "wait 20", "move 0 0", "press Interact", "release Interact", "wait 1");

    /// <summary>
    /// Fights from the boss's head until the condition holds: from the ledge he walks onto the
    /// head; knocked down to the arena, he drops off its front edge to respawn on the ledge.
    /// </summary>
    private static void Pelear(Func<bool> hasta, int frames = 3000)
    {
        // The condition is checked before each frame, so the loop does nothing if it already
        // holds, and it gives up silently after the frame limit. Example: at y 10 and z 3 the
        // player walks forward; at y 2 he goes right and back; at y 10 and z 7, or below y 0, he
        // stands still.
        for (int i = 0; i < frames && !hasta(); i++)
        {
            Vector3 p = Jugador.transform.position;
            Jugar(p.y > 9.5f && p.z < 6f ? "move 0 1" : p.y < 5f && p.y > 0f ? "move 1 -1" : "move 0 0", "wait 1");
        }
        Jugar("move 0 0");
    }

    [Fact]
    public void InteractAtTheTriggerStartsTheFight()
    {
        Jugar("wait 200");
        Assert.Equal("Spawn", Estado(Buscar("Boss")));
        // Before the fight the boss sits in its Spawn clip with the animator frozen at speed 0.
        Assert.Equal(0f, Buscar("Boss").GetComponent<Animator>().speed);
        EmpezarPelea();
        Assert.Contains("Start Boss Fight", Salida);
        Assert.True(Jefe.BossActive);
        Assert.Equal(1f, Buscar("Boss").GetComponent<Animator>().speed);
        Assert.Equal(1f, Buscar("Entrance").GetComponent<Animator>().speed);
        Assert.Same(Buscar("BossZone").GetComponent<BoxCollider>(), Buscar("BossCamera").GetComponent<CinemachineConfiner3D>().BoundingVolume);
        Assert.True(Buscar("BossUI").activeSelf);
        Assert.True(Suena("BossMusicIntro"));
        Assert.Equal(new Vector3(0, 9.95f, 0), Jugador.GetComponent<PlayerController>().playerRespawnPoint);
        // GameObject.Find sees only active objects, so this shows that no active trigger remains
        // once the fight has begun.
        Assert.Null(GameObject.Find("BossTrigger"));
    }

    [Fact]
    public void BossSpawnsThenAttacksAsItsHealthAllows()
    {
        // Every splash of the fight: both hands leave the water as the boss spawns, so any
        // later one comes from a hand that has entered it.
        var salpicaduras = new HashSet<GameObject>();
        void Esperar(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Jugar("wait 1");
                // A set is used so that a hand seen splashing on several frames counts once.
                salpicaduras.UnionWith(Todos().Where(g => g.GetComponent<AudioSource>()?.oneShotClip?.name == "Splash"));
            }
        }

        EmpezarPelea();
        Esperar(230);
        Assert.Equal("Spawn", Estado(Buscar("Boss")));
        Assert.Equal(new Vector3(-13.5f, 3.5f, 9.5f), Buscar("BossHandR").transform.position);
        Assert.Equal(new Vector3(13.5f, 3.5f, 9.5f), Buscar("BossHandL").transform.position);
        Assert.Equal(2, salpicaduras.Count);
        // After 230 frames the spawn is still running and no attack has been chosen yet; 20 more
        // frames bring the music and the first choice.
        Assert.DoesNotContain("Current Attack", Salida);
        Esperar(20);
        Assert.True(Suena("BossMusic"));
        Assert.Contains("Current Attack", Salida);

        // A stomp on the player pushes him away, through the hands while he is hurt.
        Rigidbody cuerpo = Jugador.GetComponent<Rigidbody>();
        PlayerController jugador = Jugador.GetComponent<PlayerController>();
        // The loop stops on the first frame the player can no longer be hurt, that is, just after
        // a hit, capped at 600 frames.
        for (int i = 0; i < 600 && jugador.CanBeHurted(); i++)
        {
            Esperar(1);
        }
        Assert.True(cuerpo.linearVelocity.magnitude > 10f);
        // The mask must be exactly the Enemy layer, not merely include it.
        Assert.Equal(LayerMask.GetMask("Enemy"), cuerpo.excludeLayers.value);

        // At full health only the sweep and the single stomp, each after a cooldown.
        Esperar(1500);
        Assert.True(salpicaduras.Count > 2);
        string[] lineas = Salida.Split('\n').Select(l => l.Trim()).ToArray();
        // Substring(16) skips the 16-character prefix "Current Attack: ", so "Current Attack: 1"
        // yields 1.
        var ataques = lineas.Where(l => l.StartsWith("Current Attack: ")).Select(l => int.Parse(l.Substring(16))).ToList();
        Assert.True(ataques.Count > 3);
        Assert.All(ataques, a => Assert.InRange(a, 0, 1));
        Assert.Contains(0, ataques);
    }

    [Fact]
    public void StompsOnTheHeadHurtAndKillTheBoss()
    {
        EmpezarPelea();
        Pelear(() => Vida < 3);
        // A slider at 2/3 after one lost point implies the boss starts at 3 health.
        Assert.Equal(2f / 3f, Buscar("BossHP").GetComponent<Slider>().value, 3);
        Assert.Equal("Hurt", Estado(Buscar("Boss")));
        Assert.Equal(1.5f, Campo<float>(Jefe, "handsSpeed"));
        Assert.NotNull(GameObject.Find("SelfDamageParticles(Clone)"));
        Assert.True(Suena("BossHurt"));
        Jugar("wait 30");
        // Thirty frames later health is still 2, so the rest of the fight does not take a second
        // point during the Hurt state.
        Assert.Equal(2f, Vida);

        Pelear(() => Vida <= 0);
        Assert.Contains("Boss defeated", Salida);
        Assert.False(Buscar("Music").GetComponent<AudioSource>().isPlaying);
        Jugar("wait 150");
        Assert.True(Buscar("BossHandR").transform.position.y < -5f);
        Assert.Null(Buscar("Lanzon").transform.parent);
        Assert.True(Buscar("BossUI").activeSelf);
        // The boss UI stays up 150 frames after death and is gone after 510, when the finish
        // trigger appears.
        Jugar("wait 360");
        Assert.False(Buscar("BossUI").activeSelf);
        Assert.True(Buscar("FinishTrigger").activeSelf);
    }

    [Fact]
    public void FinishShowsTheWinScreenAndMenuGoesBackToTheStart()
    {
        EmpezarPelea();
        // In the previous test the UI hides only after defeat, so this also wins the fight.
        Pelear(() => !Buscar("BossUI").activeSelf);
        Assert.True(Buscar("FinishTrigger").activeSelf);
        // Back up on the ledge if he was knocked down, then to the trigger.
        for (int i = 0; i < 900 && !Salida.Contains("Current Interactable: FinishTrigger"); i++)
        {
            Vector3 p = Jugador.transform.position, d = Buscar("FinishTrigger").transform.position - p;
            // On the ledge the player steps by the sign of each offset, so an offset of (3, 0, -2)
            // gives "move 1 -1". The y offset is ignored, and from the arena he climbs back as in
            // Pelear.
            Jugar(p.y < 5f && p.y > 0f ? "move 1 -1" : p.y > 9.5f ? $"move {Math.Sign(d.x)} {Math.Sign(d.z)}" : "move 0 0", "wait 1");
        }
        Jugar("move 0 0");
        Jugar("press Interact", "release Interact", "wait 1");
        Assert.Contains("Finish Game", Salida);
        Assert.True(Buscar("WinUI").activeSelf);
        // The Menu button is preselected, so the submit command below activates it without a
        // mouse.
        Assert.Equal("Menu", EventSystem.current.currentSelectedGameObject.name);
        Assert.True(Suena("Win"));
        Jugar("submit", "wait 70");
        Assert.Equal("StartLevel", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CinematicBarsSlideInEvenWhilePausedAndOutThenHide()
    {
        var arriba = (RectTransform)Buscar("BarUp").transform;
        var abajo = (RectTransform)Buscar("BarDown").transform;
        CinematicBars.Instance.SetActive(false);
        Jugar("wait 30");
        Assert.True(arriba.gameObject.activeSelf && abajo.gameObject.activeSelf);
        // Precision 0 allows rounding, since after 30 of about 60 frames the bars are only near
        // halfway.
        Assert.Equal(50f, arriba.anchoredPosition.y, 0);
        Assert.Equal(-50f, abajo.anchoredPosition.y, 0);
        Jugar("wait 31");
        Assert.Equal(0f, arriba.anchoredPosition.y);
        Assert.False(arriba.gameObject.activeSelf || abajo.gameObject.activeSelf);

        Jugar("press Pause", "wait 1");
        // With the time scale at 0 the bars still reach 50 and then 100, so their slide must not
        // follow Time.timeScale.
        Assert.Equal(0f, Time.timeScale);
        CinematicBars.Instance.SetActive(true);
        Jugar("wait 30");
        Assert.True(arriba.gameObject.activeSelf && abajo.gameObject.activeSelf);
        Assert.Equal(50f, arriba.anchoredPosition.y, 0);
        Jugar("wait 31");
        Assert.Equal(100f, arriba.anchoredPosition.y);
        Assert.Equal(-100f, abajo.anchoredPosition.y);
    }

    [Fact]
    public void HealthDecidesTheAttacksTheCooldownAndWhenHitsCount()
    {
        EmpezarPelea();
        Jugar("wait 250");
        BossController jefe = Jefe;
        // The selector is private, so it is fetched by reflection and invoked without arguments.
        MethodInfo elegir = typeof(BossController).GetMethod("SelectCurrentAttack", BindingFlags.Instance | BindingFlags.NonPublic);
        // The health and the previous attack are set before each of the 100 calls, so every sample
        // starts from the same state. The distinct results come back sorted, which lets them be
        // compared to fixed arrays.
        int[] Elegidos(float vida, int anterior)
        {
            var ataques = new SortedSet<int>();
            SceneFile.Set(jefe, "currentHP", vida);
            for (int i = 0; i < 100; i++)
            {
                SceneFile.Set(jefe, "currentAttack", anterior);
                elegir.Invoke(jefe, null);
                ataques.Add(Campo<int>(jefe, "currentAttack"));
            }
            return ataques.ToArray();
        }
        // Never a sweep after a sweep; at half health or below, lower than the last other attack.
        Assert.Equal(new[] { 1 }, Elegidos(3, 0));
        Assert.Equal(new[] { 0, 1 }, Elegidos(3, 1));
        Assert.Equal(new[] { 1, 2 }, Elegidos(2, 0));
        Assert.Equal(new[] { 0, 1 }, Elegidos(2, 2));
        Assert.Equal(new[] { 0 }, Elegidos(2, 1));
        // The highest attack offered rises as health falls: 1 at 3 health, 2 at 2, 3 at 1.
        Assert.Equal(new[] { 1, 2, 3 }, Elegidos(1, 0));
        Assert.Equal(new[] { 0, 1, 2 }, Elegidos(1, 3));
        // With the player on the boss's head only attack 1 is chosen, even at 1 health.
        SceneFile.Set(jefe, "OnBossHead", true);
        Assert.Equal(new[] { 1 }, Elegidos(1, 0));
        jefe.EndAttack();
        // Ending an attack restarts the cooldown at 1.
        Assert.Equal(1f, Campo<float>(jefe, "cooldownTimer"));

        // One hit per Hurt animation, none once dead.
        SceneFile.Set(jefe, "currentHP", 3f);
        jefe.Damage();
        jefe.Damage();
        // The second Damage lands during the Hurt animation started by the first, so only one
        // point is lost.
        Assert.Equal(2f, Vida);
        // Seventy frames let the Hurt animation end, so the next hit counts.
        Jugar("wait 70");
        jefe.Damage();
        Jugar("wait 70");
        jefe.Damage();
        Assert.Equal(0f, Vida);
        Assert.Equal("Death", Estado(Buscar("Boss")));
        jefe.Damage();
        // Once dead, further hits leave health at 0 instead of going below it.
        Assert.Equal(0f, Vida);
        Jugar("wait 130");
        Assert.True(Suena("BossDeath"));
    }
}
