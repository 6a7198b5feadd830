/*
 * Controls three balloon animators: Prepare returns all of them to idle, and each can fly alone or
 * all together, as StageState does on game over.
 */
using UnityEngine;
using GameKit;

public class WindowManager : InstanceAttribute<WindowManager>
{
    [SerializeField]
    private Animator redBalloon;

    [SerializeField]
    private Animator blueBalloon;

    [SerializeField]
    private Animator yellowBalloon;
    // Use this for initialization
    public void Prepare ()
    {
        Animator[] balloons = new Animator[]
        {
            redBalloon,
            blueBalloon,
            yellowBalloon
        };

        // Every balloon must be assigned in the inspector, or Play fails on the missing one.
        foreach(var balloon in balloons)
        {
            balloon.Play("ColorBalloon.Idle");
        }
    }

    public void FlyRedBalloon()
    {
        redBalloon.Play("ColorBalloon.Fly");
    }

    public void FlyBlueBalloon()
    {
        blueBalloon.Play("ColorBalloon.Fly");
    }

    public void FlyYellowBalloon()
    {
        yellowBalloon.Play("ColorBalloon.Fly");
    }

    public void FlyAllBalloons()
    {
        Animator[] balloons = new Animator[]
        {
            redBalloon,
            blueBalloon,
            yellowBalloon
        };
        foreach(var balloon in balloons)
        {
            balloon.Play("ColorBalloon.Fly");
        }
    }
}
