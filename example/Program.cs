using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the Unity player's part: registers the two scenes, loads the menu, then runs frames on
// standard input, one line a frame: the inputs held, by Unity's names, separated by commas; "*N"
// at the end holds them for N frames. In the menu, "play" and "quit" press its two buttons.
Scenes.Register();
SceneManager.LoadScene(0);
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    int frames = 1, star = line.LastIndexOf('*');
    if (star >= 0)
    {
        frames = int.Parse(line.Substring(star + 1));
        line = line.Substring(0, star);
    }
    var held = line.Split(',').Select(word => word.Trim()).Where(word => word.Length > 0).ToList();
    if (SceneManager.GetActiveScene().buildIndex == 0)
    {
        if (held.Remove("play")) GameObject.Find("Menu").SendMessage("PlayGame");
        if (held.Remove("quit")) GameObject.Find("Menu").SendMessage("QuitGame");
    }
    Input.SetHeld(held);
    for (int i = 0; i < frames && !Application.hasQuit; i++)
        Application.RunFrame();
    Console.WriteLine(Status());
}

static string Status()
{
    string status = $"scene {SceneManager.GetActiveScene().buildIndex} | time {Time.time:0.00}";
    var hero = GameObject.FindGameObjectWithTag("Player");
    if (hero == null) return status;
    var health = hero.GetComponent<HealthSystem>();
    var knight = hero.GetComponent<HeroKnight>();
    var music = Camera.main == null ? null : Camera.main.GetComponent<AudioSource>();
    status += $" | hero {(Vector2)hero.transform.position} velocity {hero.GetComponent<Rigidbody2D>().linearVelocity}"
        + $" | health {health.CurrentHealth}/{health.MaxHealth} | damage {knight.damage} | speed {knight.m_speed}"
        + $" | music {(music != null && music.isPlaying ? music.clip.name : "none")}";
    foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        if (Vector2.Distance(enemy.transform.position, hero.transform.position) < 10)
            status += $" | {enemy.name} {enemy.GetComponent<EnemyHealthSystem>().CurrentHealth}";
    return status;
}
