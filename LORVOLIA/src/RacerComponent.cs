/*
 * Base for components on a racer's GameObject, holding the ARacerBase found on the same object.
 * The reference is set once, by the setter or by lookup in Awake, LateAwake or Reset, and later
 * assignments are ignored.
 */
using UnityEngine;

  public abstract class RacerComponent : MonoBehaviour
  {
    private ARacerBase racer;

    public ARacerBase Racer
    {
      get { return racer; }
      set
      {
        if (racer == null)
        {
          racer = value;
        }
      }
    }

    protected virtual void Awake()
    {
      SetRacerBase();
    }

    protected virtual void LateAwake()
    {
      SetRacerBase();
    }

    protected void SetRacerBase()
    {
      if (racer == null)
      {
        racer = gameObject.GetComponent<ARacerBase>();
      }
    }

    public virtual void Reset()
    {
      SetRacerBase();
    }
  }
