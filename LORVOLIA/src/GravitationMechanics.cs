/*
 * Drives a hovering racer's rigidbody. On each physics step on the server, standalone, training or
 * for the main player, it computes a hover force and tilt from grounded repulsors and an engine
 * force with a steer rotation. It applies these with the dash and drag forces, pulls the car back
 * if a step passed through track geometry, and tilts the visual body. Update sets each repulsor's
 * hover height, with a low-speed bob, and its enabled flag, and modifiers can adjust both through
 * the CallModify hooks. Start caches the racer's parts and places the front repulsor and pitch
 * hinter from the body mesh bounds.
 */
using System;
using Fabric;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

public class GravitationMechanics : AGravitationMechanics
{
    public bool accumulateNormals = true;
    public bool useForceAlignment = true;
	/// <summary>
	/// ySizeFactorUp and zSizeFactorForward scale the body's rotated half extents when
	/// SetRepulsorPositions places the PitchHinter above and ahead of the body center.
	/// </summary>
	public float ySizeFactorUp = 4; //used to be 4.5, but for taller cars I want this to be a bit less
	public float zSizeFactorForward = 1.5f;
	public float targetHeight = 3;
    public GravRepulsor FrontGR;
    public GravRepulsor BackGR;
    public PitchHint PitchHinter;
    public float bobMaxDeviation = 0.3f;
    public float bobspeed = 1;

    /// <summary>
    /// Fraction of the smallest half extent used as a gap. partialExtent is minimumExtent × (1 −
    /// 0.1), that is 0.9 of it.
    /// </summary>
    private float skinWidth = 0.1f;
    Vector3 homePosition = Vector3.zero;
    private int layerMask;
    private float minimumExtent;
    private float partialExtent;
    private float sqrMinimumExtent;
    private float rotationSpeed;
    /// <summary>
    /// Scales ungroundedGravity while airborne. It is zeroed on every grounded step and grows each
    /// airborne step.
    /// </summary>
    private float currGravModifier;
    private float upRotSpeed;

    /// <summary>
    /// Sum of the grounded repulsors' hit distances divided by the count of all repulsors. It is 0
    /// when none is grounded, and RotateBody treats 0 as having no pitch data.
    /// </summary>
    private float avgRepulsorHitDistance;

    public float RotationSpeed
    {
        get { return rotationSpeed; }
    }

    public Vector3 ungroundedGravity = Physics.gravity;

    /// <summary>
    /// Previous IsGrounded value, so CheckGrounded reports only transitions.
    /// </summary>
    private bool lastIsGrounded = false;

    Vector3 currentHoverForce = Vector3.zero;
    Vector3 currentEngineForce = Vector3.zero;

    Quaternion homeRotation = Quaternion.identity;
    Quaternion currentSteerRotation = Quaternion.identity;
    Quaternion currentHoverRotation = Quaternion.identity;

    /// <summary>
    /// Vector3.zero means no sample yet. CheckCollisionPassThrough then only records the position,
    /// and Reset sets it back to zero.
    /// </summary>
    private Vector3 previousPosition;

    private AEngine engine;
    private ADashMechanics dashMechanics;
    private AAeroDynamics aeroDynamics;
    private ARacerArmor armor;

    private float nosePitchAmount;

    public float NosePitchAmount
    {
        get { return nosePitchAmount; }
    }


    public override Vector3 UngroundedGravity
    {
        get
        {
            return ungroundedGravity;
        }
        set
        {
            ungroundedGravity = value;
        }
    }

    public override float TargetHeight
    {
        get
        {
            return targetHeight;
        }
        set
        {
            targetHeight = value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        engine = Racer.Engine;
        dashMechanics = Racer.DashMechanics;
        aeroDynamics = Racer.Aerodynamics;
        armor = Racer.Armor;

        // The Track and TrackWall mask must exist before FixedUpdate's pass-through raycasts.
        SetLayerMask();

        ungroundedGravity = Physics.gravity;

        SetBodyPivot();
        SaveHomePosition();
        SetRepulsorPositions();
    }

    private void SetRepulsorPositions()
    {
        if (Racer != null)
        {
            // The box starts as a zero-size box at the origin, so the merged bounds always include
            // the body's local origin. Each sharedMesh.bounds is in its own mesh space and is
            // merged without child transforms.
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            
            MeshFilter[] mf = Racer.BodyCollider.gameObject.GetComponentsInChildren<MeshFilter>(false);
            foreach (MeshFilter mesh in mf)
            {
                bounds.Encapsulate(mesh.sharedMesh.bounds);
            }

            // Center and extents are turned by the collider's local rotation. Rotated extents can
            // come out negative, hence the Abs calls. For example, a 90° yaw turns extents (1,
            // 0.5, 2) into (2, 0.5, −1), which becomes (2, 0.5, 1).
            bounds.center = Racer.BodyCollider.transform.localRotation * bounds.center;
            Vector3 extentRot = Racer.BodyCollider.transform.localRotation * bounds.extents;
            extentRot.x = Mathf.Abs(extentRot.x);
            extentRot.y = Mathf.Abs(extentRot.y);
            extentRot.z = Mathf.Abs(extentRot.z);
            //no need to disrupt center
            if (BackGR != null)
            {
                BackGR.transform.localPosition = new Vector3(0, -1.0f, 0);
            }
            // This puts FrontGR at the front extent along z. Its local y is center.y − (1 +
            // center.y) = −1, level with BackGR.
            FrontGR.transform.localPosition = bounds.center + new Vector3(0, -(1.0f + bounds.center.y), extentRot.z);

            // Example: with rotated extents y 0.5 and z 2 and the defaults 4 and 1.5, the hinter
            // sits at center + (0, 2, 3).
            PitchHinter.transform.localPosition = bounds.center + new Vector3(0, ySizeFactorUp * extentRot.y, zSizeFactorForward * extentRot.z);
        }
    }

    private void FixedUpdate()
    {
        // The order matters here. CalculateHover writes currentHoverRotation, which
        // CalculatePropulsion then uses to aim the engine force. Pass-through correction runs
        // after forces have moved the body.
        if (Game.Instance.IsServer || Game.Instance.IsStandalone || Game.Instance.IsTraining || Racer.IsMainPlayer)
        {
            CalculateHover(out currentHoverForce, out currentHoverRotation);
            CalculatePropulsion(out currentEngineForce, out currentSteerRotation);
            ApplyForcesAndRotations();
            CheckCollisionPassThrough();
            RotateBody();
        }
    }

    void Update()
    {
        if (!Game.Instance.IsServer)
        {
            // IsGrounded is written by CalculateHover in FixedUpdate. This only reports changes of
            // it to the racer.
            CheckGrounded();
        }

        if (Game.Instance.IsServer || Game.Instance.IsStandalone || Racer.IsMainPlayer)
        {
            float funcHoverHeight;

            // Below speed 30, the hover height bobs with an amplitude that shrinks linearly to
            // zero at 30. For example, at speed 15 with bobMaxDeviation 0.3 and targetHeight 3,
            // the height swings between 2.85 and 3.15.
            if (engine.CurrentSpeed < 30)
            {
                funcHoverHeight = targetHeight + (1f - engine.CurrentSpeed/30f)*bobMaxDeviation*
                                  Mathf.Sin((float) Network.time*bobspeed);
            }
            else
            {
                funcHoverHeight = targetHeight;
            }

            bool b = true;
            // b starts true, and modifiers may turn it off. A repulsor's enabled flag is written
            // only when it differs.
            CallModifyRepulsorsEnabled(ref b);
            CallModifyHoverHeight(ref funcHoverHeight);

            foreach (GravRepulsor g in Repulsors)
            {
                if (g.enabled != b)
                {
                    g.enabled = b;
                }
                g.HoverHeight = funcHoverHeight;
            }
        }
    }


    public void SetLayerMask()
    {
        int trackLayer = LayerMask.NameToLayer("Track");
        int trackWallLayer = LayerMask.NameToLayer("TrackWall");

        int trackMask = 1 << trackLayer;
        int wallMask = 1 << trackWallLayer;

        // One bit per layer, so the raycast considers only Track and TrackWall colliders.
        layerMask = trackMask | wallMask;
    }

    private void ApplyForcesAndRotations()
    {
        // Forces below only act on a non-kinematic body, so the body is switched back if needed.
        if (rigidbody.isKinematic)
        {
            rigidbody.isKinematic = false;
        }

        Vector3 bodyOffset = Vector3.zero;
        Quaternion bodyAdditionalRotation = Quaternion.identity;

        // Modifiers may supply a position offset and an extra rotation. The offset is applied
        // last, after all forces.
        CallModifyOffset(ref bodyOffset, ref bodyAdditionalRotation);

        Vector3 dashForce = dashMechanics.DashForce;
        // A dash force with direction 0 resets the dash and recomputes aerodynamics. The local
        // dashForce keeps the value from before the reset, so alignment below is still skipped
        // this step. The AddForce call reads the post-reset DashForce.
        if (dashForce != Vector3.zero && dashMechanics.DashDirection == 0)
        {
            dashMechanics.Reset();
            aeroDynamics.CalcAerodynamicsForce();
        }

        // Reading the product from right to left, the hover tilt is applied to the current
        // rotation first, then steering, then the modifier's rotation.
        rigidbody.rotation = bodyAdditionalRotation
                             * currentSteerRotation
                             * currentHoverRotation
                             * rigidbody.rotation;
        rigidbody.AddForce(currentHoverForce
                           + currentEngineForce
                           + dashMechanics.DashForce
                           + aeroDynamics.DragForce, ForceMode.Force);

        // forces the speedvectors to align with the current direction the car is facing
        if (dashForce.magnitude == 0 && !Racer.Modifiers.Contains(typeof(GravityDirectionModifier)))
        {
            // Alignment strength is doubled while any airbrake input is held and then clamped to
            // [0,1]. For example, 0.6 becomes 1.2 and then 1.
            float steerForceAlignmentStrength = SteeringParameter;
            if (engine.TargetAirBrakeLeftInput + engine.TargetAirBrakeRightInput > 0)
            {
                steerForceAlignmentStrength *= 2.0f;
            }
            steerForceAlignmentStrength = Mathf.Clamp01(steerForceAlignmentStrength);

            if (useForceAlignment && HitMod == null)
            {
                Vector3 engineForceDir = Racer.Engine.CurrentSpeedVector;
                // Atan2(x, z) is the heading of the engine speed vector, and DeltaAngle to 0 is
                // the turn back to straight. For example, a 45° heading with strength 0.5 rotates
                // the velocity by −22.5° about the car's up axis.
                float angleDiff = steerForceAlignmentStrength * Mathf.DeltaAngle(Mathf.Atan2(engineForceDir.x, engineForceDir.z) * Mathf.Rad2Deg, 0.0f);
                rigidbody.velocity = Quaternion.AngleAxis(angleDiff, transform.up) * rigidbody.velocity;
            }
            else
            {
                // smoothPower = s² + dt·s(1−s). For example, s = 0.5 and dt = 0.02 give 0.25 +
                // 0.005 = 0.255.
                float smoothPower = steerForceAlignmentStrength * steerForceAlignmentStrength
                    + Time.smoothDeltaTime * steerForceAlignmentStrength * (1f - steerForceAlignmentStrength);
                // The sideways speed component, scaled by smoothPower, is pushed back against
                // transform.right as a velocity change.
                Vector3 decreaseDriftForce = -transform.right * engine.CurrentSpeedVector.x * smoothPower;

                // When the hit's added speed opposes the correction, its projection onto the
                // correction is added. That projection is capped to the correction's length and
                // scaled by Strength, so it reduces the correction by up to Strength times its
                // size.
                if (HitMod != null && Vector3.Dot(HitMod.AddedSpeed, decreaseDriftForce) < 0)
                {
                    Vector3 projectedForce = Vector3.Project(HitMod.AddedSpeed, decreaseDriftForce);

                    projectedForce = Vector3.ClampMagnitude(projectedForce, decreaseDriftForce.magnitude);
                    decreaseDriftForce += projectedForce * HitMod.Strength;
                }
                rigidbody.AddForce(decreaseDriftForce, ForceMode.VelocityChange);
            }
        }

        if (bodyOffset != Vector3.zero)
            rigidbody.position += bodyOffset;
    }

    private void CheckCollisionPassThrough()
    {
        if (previousPosition.Equals(Vector3.zero))
        {
            previousPosition = rigidbody.position;
            return;
        }

        Vector3 direction = rigidbody.position - previousPosition;
        float sqrMagDirection = direction.sqrMagnitude;

        // Only steps longer than the smallest half extent are raycast. For example, with
        // minimumExtent 0.5 (squared 0.25), a 0.6 step is checked and, on a hit, the car is placed
        // 0.45 back from the hit point.
        if (sqrMagDirection > sqrMinimumExtent)
        {
            float magDirection = Mathf.Sqrt(sqrMagDirection);
            RaycastHit hit;
            if (Physics.Raycast(previousPosition, direction.normalized, out hit, magDirection, layerMask))
            {
                // The car is pulled back from the hit point along the step direction by a fixed
                // part of its smallest half size.
                rigidbody.position = hit.point - (direction.normalized * partialExtent);
            }
        }


        previousPosition = rigidbody.position;
    }

    public override void SetupRepulsors(TrackDirection direction)
    {
        base.SetupRepulsors(direction);

        // The pitch hinter gets the same direction-specific layer mask as the repulsors.
        if (PitchHinter != null)
            PitchHinter.SetupDirection(direction);
    }

    public override void Reset()
    {
        base.Reset();
		TargetHeight = 3; // "Defaults"
        
        // Clearing this makes the next pass-through check only re-seed the position instead of
        // raycasting from a stale point.
        previousPosition = Vector3.zero;
    }

    private void CheckGrounded()
    {
        if (IsGrounded != lastIsGrounded && !Game.Instance.IsServer)
        {
            Racer.GroundedChanged(IsGrounded);            
        }

        lastIsGrounded = IsGrounded;
    }


    private void CalculateHover(out Vector3 force, out Quaternion rotation)
    {
        // IsGrounded becomes true if any repulsor is grounded, and only grounded repulsors add
        // force and distance.
        IsGrounded = false;
        avgRepulsorHitDistance = 0;

        Vector3 repulsorForce = Vector3.zero;
        Vector3 averageNormal = Vector3.zero;

        foreach (GravRepulsor repulsor in Repulsors)
        {
            if (repulsor.IsGrounded)
            {
                IsGrounded = true;
                repulsorForce += repulsor.RepulsorForce;
                avgRepulsorHitDistance += repulsor.RepulsorHitDistance;
            }
        }
        // The divisor counts all repulsors. For example, with 4 repulsors, 2 of them grounded at
        // distances 3 and 5, the average is 8/4 = 2.
        avgRepulsorHitDistance /= Repulsors.Length;

        // The normal sums the pitch hinter's normal, the front one (when accumulateNormals is set)
        // and the back one (under the same setting). It normalizes to zero if none is grounded.
        if (PitchHinter != null && PitchHinter.IsGrounded)
        {
            averageNormal += PitchHinter.RepulsorHitNormal;
        }

        if (accumulateNormals && FrontGR != null && FrontGR.IsGrounded)
        {
            averageNormal += FrontGR.RepulsorHitNormal;
        }

        if (BackGR != null && BackGR.IsGrounded)
        {
            if (accumulateNormals)
                averageNormal += BackGR.RepulsorHitNormal;
            // Ground point and normal come from the back repulsor's hit. Otherwise they fall back
            // to its position, or the car's, and the car's up.
            GroundPoint = BackGR.hitPoint;
            GroundNormal = BackGR.RepulsorHitNormal;
        }
        else
        {
            GroundPoint = BackGR != null ? BackGR.transform.position : transform.position;
            GroundNormal = transform.up;
        }


        AverageRepulsorNormal = averageNormal.normalized;
        if (IsGrounded)
        {
            currGravModifier = 0;
            upRotSpeed = 0;
            rotationSpeed = Time.deltaTime * PitchSpeed;

            // The summed grounded force is divided by the count of all repulsors, multiplied by
            // mass and rotated from the car's up to the averaged normal. The tilt moves a fraction
            // dt·PitchSpeed of that rotation each step.
            Quaternion fromToRotation = Quaternion.FromToRotation(transform.TransformDirection(Vector3.up), AverageRepulsorNormal);

            force = fromToRotation * repulsorForce / Repulsors.Length * rigidbody.mass;

            rotation = Quaternion.Slerp(Quaternion.identity, fromToRotation, rotationSpeed);
        }
        else
        {
            // Airborne gravity starts at zero on the first step and then grows by
            // dt·GravityModifier each step. Growth stops once the modifier reaches 10000.
            force = ungroundedGravity * currGravModifier * rigidbody.mass;
            if (currGravModifier < 10000)
                currGravModifier += Time.deltaTime * GravityModifier;

            rotationSpeed = Time.deltaTime * PitchSpeed * 0.5f;

            //to get the car back on track when flipped over
            if (armor.CurrentArmor > 0)
            {
                if (upRotSpeed < rotationSpeed)
                {
                    upRotSpeed += Time.deltaTime * 0.05f;
                }
                else
                {
                    upRotSpeed = rotationSpeed;
                }

                Quaternion fromToRotation = Quaternion.FromToRotation(
                    transform.rotation * Vector3.up,
                    -ungroundedGravity.normalized);

                Vector3 transfUp = transform.rotation*Vector3.up;
                float dot = Vector3.Dot(
                    transfUp,
                    -ungroundedGravity.normalized);

                //ensure correct rotation direction
                if (dot < 0)
                {
                    float angle;
                    Vector3 axis;
                    fromToRotation.ToAngleAxis(out angle, out axis);
                    Vector3 targetFwd = transform.rotation*Vector3.forward;
                    if(Vector3.Dot(axis, targetFwd) < 0)
                    {
                        targetFwd = -targetFwd;
                    }

                    axis = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(axis, targetFwd), -dot*2)*axis;
                    fromToRotation = Quaternion.AngleAxis(angle, axis);
                }

                rotation = Quaternion.Slerp(Quaternion.identity, fromToRotation, upRotSpeed);
            }
            else
            {
                rotation = Quaternion.identity;
            }
        }
    }
    private void CalculatePropulsion(out Vector3 force, out Quaternion rotation)
    {
        float currentTurnAmount = engine.CurrentTurnAmount;

        // The up vector, scaled by the turn amount and dt, is used as Euler angles in degrees.
        rotation = Quaternion.Euler(transform.rotation * Vector3.up * currentTurnAmount * Time.deltaTime);

        // Airbrake yaw rate is (right − left) × speed fraction of the top gear speed ×
        // MaxAirbrakeAngleY × max(0.2, |steer|). For example, right 1, half top speed, angle 20
        // and no steer give 2°/s.
        float currentAngleZ = (-engine.CurrentAirBrakeLeftInput + engine.CurrentAirBrakeRightInput)
            * (engine.CurrentSpeed / engine.GearSpeeds[engine.GearSpeeds.Length - 1])
            * (MaxAirbrakeAngleY * Mathf.Max(0.2f, Mathf.Abs(engine.TargetSteerInput)));

        if (currentAngleZ != 0)
        {
            rotation = rotation * Quaternion.AngleAxis(currentAngleZ * Time.deltaTime, transform.rotation * Vector3.up);
        }

        // The engine force points along forward after the steer and hover rotations, with
        // magnitude CurrentTotalForce.
        force = transform.rotation * rotation * currentHoverRotation * Vector3.forward * engine.CurrentTotalForce;
    }

    private void CalculateDashing(out Vector3 force)
    {
        force = dashMechanics.DashForce;
    }
    /// <summary>
    /// shows whats happening
    /// </summary>
    /// <param name="other"></param>
    private void LogContacts(Collision other)
    {
        foreach (ContactPoint p in other.contacts)
        {
            DebugLog.Debug(p.thisCollider + " hits " + p.otherCollider);
        }
    }

    /// <summary>
    /// Both results are in radians. Yaw comes from the x and z differences, and pitch is asin of dz
    /// over the difference's length.
    /// </summary>
    private void getAxisAngle(Vector3 a, Vector3 b, out float yaw, out float pitch)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        float dz = a.z - b.z;

        yaw = Mathf.Atan2(dx, dz);
        pitch = Mathf.Asin(dz / Mathf.Sqrt(dx*dx + dy*dy + dz*dz));
    }


    /// <summary>
    /// rotates the car shell depending on racer movement
    /// </summary>
    private void RotateBody()
    {
        if (avgRepulsorHitDistance != 0 && PitchHinter != null && PitchHinter.IsGrounded)
        {
            // Example: hinter ground distance 5, hinter local y 2, front local y −1 and average 2
            // give (5 − 2 − 1 − 2)/2 = 0, so the nose stays level. The result is clamped to
            // [−1,1].
            nosePitchAmount = Mathf.Clamp(
                (PitchHinter.distanceToGround - PitchHinter.transform.localPosition.y + FrontGR.transform.localPosition.y - avgRepulsorHitDistance) /
                avgRepulsorHitDistance,
                -1,
                1);
        }
        else
        {
            nosePitchAmount = 0;
        }

        //factor of speed [0/1]
        float speedFactor = engine.CurrentSpeed / engine.GearSpeeds[engine.GearSpeeds.Length - 1];

        //factor of left/right trurn [0/1]
        float steerFactor = Mathf.Abs(
            engine.CurrentTurnAmount/
            engine.EvaluateSpeedToTurn(engine.CurrentSpeed)
            );

        //player hits nose against ground and moves forward
        float angleX = nosePitchAmount*-MaxNosePitch;

        // Extra X tilt grows with the product of the speed fraction and the steer fraction.
        angleX += Mathf.Abs(speedFactor*steerFactor)*BodyMaxAngle.x;


        //player steers
        float angleY = engine.CurrentSteerInput*BodyMaxAngle.y;


        //player airbrakes
        float angleZ = engine.CurrentSteerInput*BodyMaxAngle.z;

        Quaternion targetBodyRot = Quaternion.identity
                                   *Quaternion.AngleAxis(angleX, Vector3.left)
                                   ;

        targetBodyRot *= Quaternion.AngleAxis(angleY, Vector3.up);

        targetBodyRot *= Quaternion.AngleAxis(angleZ, Vector3.back);

        // The airbrake roll is added and then slerped with t = dt × angle difference, so larger
        // gaps close faster. For example, a 10° gap with dt 0.02 gives t = 0.2.
        RotateByAirbrakes(ref targetBodyRot);
        float angleDif = Quaternion.Angle(Body.transform.localRotation, targetBodyRot);
        Body.transform.localRotation = Quaternion.Slerp(Body.transform.localRotation, targetBodyRot, Time.deltaTime*angleDif);
    }

    private void SetBodyPivot()
    {
        if (Body != null)
        {
            Body.localPosition = BodyPivot;
            if (BodyModel != null)
            {
                // The model is offset by −pivot divided by Body's scale, so it stays where it was
                // in world space. For example, pivot (0,1,0) with scale 2 puts the model at
                // (0,−0.5,0).
                BodyModel.localPosition = new Vector3(
                    -BodyPivot.x/Body.localScale.x,
                    -BodyPivot.y/Body.localScale.y,
                    -BodyPivot.z/Body.localScale.z
                    );
            }
        }
    }

    public void RotateByAirbrakes(ref Quaternion targetBodyRot)
    {
        // Dash roll is the dash direction × clamp(0.1·|dash force|/mass, 0, MaxAirbrakeAngleZ),
        // and it is subtracted from the airbrake roll.
        float dashRotation = dashMechanics.DashDirection*
                                 Mathf.Clamp(0.1f * dashMechanics.DashForce.magnitude / rigidbody.mass, 0f, MaxAirbrakeAngleZ);

        float rotAngle = (engine.CurrentAirBrakeLeftInput - engine.CurrentAirBrakeRightInput) * MaxAirbrakeAngleZ;
        rotAngle -= dashRotation;

        if (rotAngle != 0)
        {
            targetBodyRot = targetBodyRot * Quaternion.AngleAxis(rotAngle, Vector3.forward);
        }
    }

    public void FlipOver()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        // LookRotation with the default up keeps the heading but removes roll. Motion is stopped
        // and the car is lifted 0.5.
        transform.rotation = Quaternion.LookRotation(transform.forward);
        transform.position += Vector3.up* 0.5f;
    }

    public void SaveHomePosition()
    {
        // A position exactly at the origin counts as unset, so a home there is never saved and
        // GoToHomePosition then does nothing.
        if(transform.position != Vector3.zero)
        {
            homePosition = transform.position;
            homeRotation = transform.rotation;
        }
    }

    public void GoToHomePosition()
    {
        DebugLog.Info("Going home");
        if (homePosition != Vector3.zero)
        {
            transform.position = homePosition;
            transform.rotation = homeRotation;
            // Reset also clears previousPosition, so the jump home is not caught by the
            // pass-through raycast.
            Reset();
        }
    }

    private void SetGravityBackToNormal()
    {
        // Gravity is left alone while a GravityDirectionModifier is active.
        if (!Racer.Modifiers.Contains(typeof(GravityDirectionModifier)))
            UngroundedGravity = Physics.gravity;
        else
        {
            DebugLog.Warn("I'm told to reset the Gravity but there is an GravityDirectionModifier " +
                                      "active, so I won't do anything.");
        }
    }
    
    private void OnRacerBodyChanged()
    {
        SetBodyPivot();
        // Example: extents (1, 0.5, 2) give minimumExtent 0.5, partialExtent 0.45 and
        // sqrMinimumExtent 0.25.
        minimumExtent = Mathf.Min(Mathf.Min(Racer.BodyCollider.bounds.extents.x, Racer.BodyCollider.bounds.extents.y), Racer.BodyCollider.bounds.extents.z);
        partialExtent = minimumExtent* (1.0f - skinWidth);
        sqrMinimumExtent = minimumExtent* minimumExtent;
        
    }

    private void OnEnable()
    {
        // On the first activation Unity runs OnEnable before Start, so Start's work runs twice. It
        // runs again on every re-enable.
        Start();
    }

}
