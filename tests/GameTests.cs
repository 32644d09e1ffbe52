using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tests of one class run one at a time; each starts the stand-in engine and the singletons anew.
public class GameTests
{
    static GameManager game => GameManager.Instance;
    static RandomGamePlayManager play => RandomGamePlayManager.Instance;
    static SoundEffectsHelper sound => SoundEffectsHelper.Instance;
    static string scene => SceneManager.GetActiveScene().name;

    public GameTests()
    {
        // Without clearing the Instance fields, GameManager's Awake would treat the new one as a
        // duplicate and destroy it.
        Engine.Reset();
        GameManager.Instance = null;
        SoundEffectsHelper.Instance = null;
        Scenes.Start();
    }

    static void Enter(string name, int level = 1, int stage = 1)
    {
        game.selectedLevel = level;
        game.selectedStage = stage;
        SceneManager.LoadScene(name);
        Engine.Frame();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static AudioSource Playing() => Engine.objects.Select(g => g.GetComponent<AudioSource>()).Last(a => a != null && a.isPlaying);

    [Fact]
    public void Paging()
    {
        // Next moves the panels left by one panelDistance, to x -800, shows 2/2 and hides Next;
        // Back from page 1 goes to Menu, and entering with level 2 selected opens on page 2.
        var select = Find<SelectLevel>("SelectLevel");
        select.OnClick_Next();
        Engine.Advance(1);
        Assert.Equal((-800f, 2, "2/2", false), Page(select, game.selectedLevel));
        select.OnClick_Back();
        Engine.Advance(1);
        Assert.Equal((0f, 1, "1/2", true), Page(select, game.selectedLevel));
        select.OnClick_Back();
        Assert.Equal("Menu", scene);

        Enter("SelectLevel", level: 2);
        Engine.Advance(1);
        select = Find<SelectLevel>("SelectLevel");
        Assert.Equal((-800f, 2, "2/2", false), Page(select, select.activePage));
    }

    static (float, int, string, bool) Page(SelectLevel select, int level)
    {
        Assert.Equal(select.panelDistance, select.panels[1].transform.position.x - select.panels[0].transform.position.x);
        return (select.panels[0].transform.position.x, level, select.pageIndicator.text, select.nextButton.activeSelf);
    }

    [Fact]
    public void StageButton()
    {
        Enter("SelectLevel", level: 2);
        // Pressing the button made with stageId 2 selects stage 2 and loads "GamePlay 2" for the
        // selected level 2.
        Find<StageButtonScript>("Level2Stage2").PlayStage();
        Assert.Equal((2, "GamePlay 2"), (game.selectedStage, scene));
    }

    [Fact]
    public void StageSetUp()
    {
        // Stage 3 of level 1 must show totalMol[2], five, molecules on distinct pins, the answer
        // among them, with the third background and bar.
        game.selectedStage = 3;
        // No frame yet, so the ids can change before the game's Start runs.
        SceneManager.LoadScene("GamePlay 1");
        var molecules = Find<RandomGamePlayManager>("GamePlay").AllMolecules;
        // Ids need not be array positions: here they run backwards.
        for (int i = 0; i < 6; i++) molecules[i].GetComponent<MoleculeScript>().id = 5 - i;
        Engine.Frame();
        var shown = play.AllMolecules.Where(m => m.activeSelf).ToArray();
        Assert.Equal(play.totalMol[2], shown.Length);
        Assert.Contains(play.correctMols[2], shown);
        Assert.True(play.correctMols[2].GetComponent<MoleculeScript>().isCorrect);
        var places = shown.Select(m => m.transform.position).ToArray();
        Assert.Equal(shown.Length, places.Distinct().Count());
        Assert.All(places, p => Assert.Contains(p, play.pinPoints.Select(t => t.position)));
        Assert.Equal(("Background1-3", "Bar1-3"), (play.bgImg.sprite.name, play.barImg.sprite.name));
    }

    [Fact]
    public void PauseAndUnPause()
    {
        // The panel pops in within 0.5 s; a second Pause adds no TempAudio object; after UnPause
        // it stays up through 0.4 s and is hidden, at zero scale, by 0.5 s.
        Enter("GamePlay 1");
        play.Pause();
        Assert.True(play.pausePanel.activeSelf);
        Engine.Advance(0.5f);
        Assert.Equal(Vector3.one, play.pausePanel.transform.localScale);
        play.Pause();
        Assert.DoesNotContain(Engine.objects, g => g.name == "TempAudio");
        play.UnPause();
        Engine.Advance(0.4f);
        Assert.True(play.pausePanel.activeSelf);
        Engine.Advance(0.1f);
        Assert.False(play.pausePanel.activeSelf);
        Assert.Equal(Vector3.zero, play.pausePanel.transform.localScale);
    }

    [Fact]
    public void Retry()
    {
        // Retry returns to stage 1 of the same level by reloading, so a new manager shows
        // Background2-1.
        Enter("GamePlay 2", level: 2, stage: 2);
        var before = play;
        play.Retry();
        Engine.Frame();
        Assert.Equal((1, "GamePlay 2", "Background2-1"), (game.selectedStage, scene, play.bgImg.sprite.name));
        Assert.NotSame(before, play);
    }

    [Fact]
    public void NextLevel()
    {
        // Level 1 has 3 stages: stage 2 goes to 3, stage 3 to level 2 stage 1, and from level 2's
        // last stage, the last level, back to SelectLevel.
        Enter("GamePlay 1", stage: 2);
        play.NextLevel();
        Assert.Equal((1, 3, "GamePlay 1"), (game.selectedLevel, game.selectedStage, scene));
        Engine.Frame();
        play.NextLevel();
        Assert.Equal((2, 1, "GamePlay 2"), (game.selectedLevel, game.selectedStage, scene));
        Engine.Frame();
        game.selectedStage = 2;
        play.NextLevel();
        Assert.Equal("SelectLevel", scene);
    }

    [Fact]
    public void SelectLevel()
    {
        Enter("GamePlay 1");
        play.SelectLevel();
        Assert.Equal("SelectLevel", scene);
    }

    [Fact]
    public void LaunchRocket()
    {
        // After 3 s: gates open at 45 and -45 degrees, rocket and explosion on the target, rocket
        // facing its flight, explosion grown and faded out, and one of three ammo icons gone.
        Enter("GamePlay 1");
        var target = play.correctMols[0].transform;
        play.LaunchRocket(target);
        Engine.Advance(3);
        Assert.Equal((new Vector3(0, 0, 45), new Vector3(0, 0, -45)), (play.gateL.transform.eulerAngles, play.gateR.transform.eulerAngles));
        Assert.Equal((target.position, target.position), (play.rocket.transform.position, play.explosion.transform.position));
        var flight = target.position - play.initRocketPos;
        Assert.Equal(Math.Atan2(-flight.x, flight.y) * 180 / Math.PI, play.rocket.transform.eulerAngles.z, 3);
        Assert.Equal((Vector3.one, 0f), (play.explosion.transform.localScale, play.explosion.GetComponent<Image>().color.a));
        Assert.Equal((2, false, true), (play.totalAmmo, play.ammos[2].activeSelf, play.ammos[1].activeSelf));
        // More launches than rounds: totalAmmo ends at 0, not below, with every icon hidden.
        for (int i = 0; i < 3; i++)
        {
            play.LaunchRocket(target);
        }
        Assert.Equal(0, play.totalAmmo);
        Assert.DoesNotContain(play.ammos, a => a.activeSelf);
    }

    [Fact]
    public void ShowReward()
    {
        Enter("GamePlay 1");
        // The reward panel shows Reward2 here, pops in within 0.5 s and shrinks back to zero
        // within 2 s more.
        play.CheckAmmo();
        play.ShowReward();
        Assert.Equal((true, "Reward2"), (play.rewardPanel.activeSelf, play.rewardPanel.GetComponent<Image>().sprite.name));
        Engine.Advance(0.5f);
        Assert.Equal(Vector3.one, play.rewardPanel.transform.localScale);
        Engine.Advance(2);
        Assert.Equal(Vector3.zero, play.rewardPanel.transform.localScale);
    }

    [Fact]
    public void Sounds()
    {
        // Sound checks: a new sound stops the last one, and a sequence keeps each clip for its
        // length (correct lasts 1 s) before the next.
        sound.sfxVol = 0.5f;
        sound.MakeButtonSound();
        var first = Playing();
        Assert.Equal(("button", 0.5f), (first.clip.name, first.volume));
        sound.MakeWrongSFX();
        Assert.False(first.isPlaying);
        Assert.Equal("wrong", Playing().clip.name);
        sound.MakeSoundSequences(new[] { Scenes.clips["correct"], Scenes.clips["reward"] }, 0.3f);
        Assert.Equal(("correct", 0.3f), (Playing().clip.name, Playing().volume));
        Engine.Advance(0.9f);
        Assert.Equal("correct", Playing().clip.name);
        Engine.Advance(0.1f);
        Assert.Equal("reward", Playing().clip.name);

        // A second SoundEffectsHelper removes its own object at once, and the first one outlives a
        // scene load.
        var copy = new GameObject("Copy");
        copy.AddComponent<SoundEffectsHelper>();
        Assert.DoesNotContain(copy, Engine.objects);
        SceneManager.LoadScene("Menu");
        Assert.Contains(sound.gameObject, Engine.objects);
    }

    [Fact]
    public void VolumeSliders()
    {
        (sound.bgmVol, sound.sfxVol) = (0.3f, 0.6f);
        // The sliders start at the helper's volumes, and the wired methods write their new values
        // back.
        Enter("GamePlay 1");
        SoundSlider bgm = Find<SoundSlider>("BGMSlider"), sfx = Find<SoundSlider>("SFXSlider");
        Assert.Equal((0.3f, 0.6f), (bgm.slider.value, sfx.slider.value));
        (bgm.slider.value, sfx.slider.value) = (0.9f, 0.2f);
        bgm.SetBGMVolume();
        sfx.SetSFXVolume();
        Assert.Equal((0.9f, 0.2f), (sound.bgmVol, sound.sfxVol));
    }
}
