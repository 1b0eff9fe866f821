/*
 * Wraps a character's Animator and the first material of its SkinnedMeshRenderer. SetAction stores
 * the role action as the integer "state" parameter, and SetShader and SetSkin swap that material's
 * shader or texture. AttackStart and AttackEnd invoke their callback delegates when these are set,
 * and AttackEnd and BeHit return the animation to RUN or IDLE depending on isMoving.
 * SetAttackEvent works out a firing direction from assistDir and starts the ATTACK action.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public delegate void Callback();

    public Callback OnAttackStartCallback;

    public Callback OnAttackEndCallback;

    public GameObject man;

    private Animator animator;

    public EnumAttackDir assistDir = EnumAttackDir.Forward;

    public EnumRoleAction curAction;

    public GameObject launcher;

    public Vector3 bullteDir = Vector3.zero;

    public bool isMoving = false;

    public bool isAI = false;

    private Shader originShader;

    public Shader translucentShader;

    public Shader inVisibleShader;

    public EnumDisplayType displayType = EnumDisplayType.Visibile;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // The first material is made half transparent on every instance, and its starting shader
        // is kept so SetShader can restore it for Visibile.
        man.GetComponent<SkinnedMeshRenderer>().materials[0].color = new Color(1f, 1f, 1f, 0.5f);
        originShader = man.GetComponent<SkinnedMeshRenderer>().materials[0].shader;
        UnityEngine.Debug.Log("Player.Awake.");
    }

    /// <summary>
    /// curAction is updated even when no Animator was found.
    /// </summary>
    public void SetAction(EnumRoleAction action)
    {
        if (animator != null)
        {
            animator.SetInteger("state", (int)action);
        }
        curAction = action;
    }

    /// <summary>
    /// Makes the next SetAttackEvent(Joystick) call aim with the joystick axis.
    /// </summary>
    public void ShowAssist()
    {
        assistDir = EnumAttackDir.Joystick;
    }

    public void SetShader(EnumDisplayType type)
    {
        if (type == EnumDisplayType.Visibile)
        {
            man.GetComponent<SkinnedMeshRenderer>().materials[0].shader = originShader;
        }
        else if (type == EnumDisplayType.InVisible)
        {
            man.GetComponent<SkinnedMeshRenderer>().materials[0].shader = inVisibleShader;
        }
        else if (type == EnumDisplayType.Translucent)
        {
            man.GetComponent<SkinnedMeshRenderer>().materials[0].shader = translucentShader;
        }
    }

    public void SetSkin(string path)
    {
        man.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = EvroLio.ResourceLoader.Load(path) as Texture;
    }

    public void AttackStart()
    {
        if (OnAttackStartCallback != null)
        {
            OnAttackStartCallback();
        }
    }

    /// <summary>
    /// The animation state is reset before the end callback runs, so a handler that sets a new
    /// action overrides it.
    /// </summary>
    public void AttackEnd()
    {
        if (isMoving)
        {
            SetAction(EnumRoleAction.RUN);
        }
        else
        {
            SetAction(EnumRoleAction.IDLE);
        }
        if (OnAttackEndCallback != null)
        {
            OnAttackEndCallback();
        }
    }

    public void BeHit()
    {
        if (isMoving)
        {
            SetAction(EnumRoleAction.RUN);
        }
        else
        {
            SetAction(EnumRoleAction.IDLE);
        }
    }

    /// <summary>
    /// A Joystick or Enemy aim direction applies to one shot only, then reverts to Forward. A zero
    /// joystick axis keeps the forward direction.
    /// </summary>
    public void SetAttackEvent(Joystick joystick)
    {
        Vector3 vec = transform.forward;
        if (assistDir == EnumAttackDir.Joystick)
        {
            if (joystick.joystickAxis != Vector2.zero)
            {
                vec = new Vector3(joystick.joystickAxis.x, 0f, joystick.joystickAxis.y);
            }
            assistDir = EnumAttackDir.Forward;
        }
        else if (assistDir == EnumAttackDir.Enemy)
        {
            vec = bullteDir;
            assistDir = EnumAttackDir.Forward;
        }
        transform.rotation = Quaternion.LookRotation(vec);
        SetAttackEvent(vec);
    }

    /// <summary>
    /// Stores the direction in bullteDir, which the Enemy mode of the Joystick overload reads on
    /// its next call.
    /// </summary>
    public void SetAttackEvent(Vector3 vec)
    {
        SetAction(EnumRoleAction.ATTACK);
        bullteDir = vec;
    }
}
