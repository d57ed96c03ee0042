/*
 * Turns a target position into a steering value with an AForge fuzzy inference system built from a
 * top speed, a minimum turn and a steering ability. The constructor runs Init, which builds the
 * fuzzy sets, then the linguistic variables that read their limits, then the database, the
 * inference system over it and finally the text rules that name those variables, so this order
 * must hold. Each Inference call sphere-casts ahead along a heading tilted toward the target to
 * measure free distance. It also takes the signed horizontal angle to the target and multiplies
 * the defuzzified Angle by the defuzzified AngleMultiplyer. All calls reuse the same sets and
 * rules.
 */
using System;
using System.Text;
using AForge.Fuzzy;
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Ai;

public sealed class FuzzySteer: ISteeringInferenceSystem {

    private static readonly int TRACKWALL_LAYER_MASK = 1 << LayerMask.NameToLayer("TrackWall");
    private static readonly int TRACKSHELL_LAYER_MASK = 1 << LayerMask.NameToLayer("TrackShell");
    private static readonly int TRACK_LAYER_MASK = 1 << LayerMask.NameToLayer("Track");
    private static readonly int DEFAULT_LAYER_MASK = 1 << LayerMask.NameToLayer("Default");

    /// <summary>
    /// Layers the front cast can hit: walls, shell and Default; the Track layer is left out of the
    /// mask.
    /// </summary>
    private int trackMask = TRACKWALL_LAYER_MASK | TRACKSHELL_LAYER_MASK | DEFAULT_LAYER_MASK;
    public SteeringAbility SteeringAbility { get; private set; }
    /// <summary>
    /// maxSpeed is both the top of the FrontDistance range and the length of the forward cast.
    /// </summary>
    private float maxSpeed;
    /// <summary>
    /// minTurn scales the AngleToTarget bands, after the ability factor is applied in
    /// InitInputAngleFuzzySets.
    /// </summary>
    private float minTurn;
    private InferenceSystem inferenceSystem;
    private FuzzySet fsNear;  //Instance of the Fuzzy Set class for representation of a "Near" Membership Function.
    private FuzzySet fsMedium; //Instance of the Fuzzy Set class for representation of a "Medium" Membership Function.
    private FuzzySet fsFar; //Instance of the Fuzzy Set class for representation of a "Far" Membership Function.
    private FuzzySet fsClear; //Instance of the Fuzzy Set class for representation of a "Clear" Membership Function.
    private FuzzySet fsFarLeft;
    private FuzzySet fsMediumLeft;
    private FuzzySet fsNearLeft;
    private FuzzySet fsSpotOn;
    private FuzzySet fsNearRight;
    private FuzzySet fsMediumRight;
    private FuzzySet fsFarRight;
    private FuzzySet fsVeryNegative;
    private FuzzySet fsNegative; //Instance of the Fuzzy Set class for representation of a "Negative" Membership Function.
    private FuzzySet fsLittleNegative;
    private FuzzySet fsZero; //Instance of the Fuzzy Set class for representation of a "Zero" Membership Function.
    private FuzzySet fsLittlePositive;
    private FuzzySet fsPositive; //Instance of the Fuzzy Set class for representation of a "Positive" Membership Function.
    private FuzzySet fsVeryPositive;
    private FuzzySet fsNoMultiplyer;
    private FuzzySet fsLittleMultiplyer;
    private FuzzySet fsMediumMultiplyer;
    private FuzzySet fsLargeMultiplyer;
    private FuzzySet fsFalse; //Instance of the Fuzzy Set class for representation of a "False" Membership Function.
    private FuzzySet fsTrue; //Instance of the Fuzzy Set class for representation of a "True" Membership Function.
    private LinguisticVariable lvFrontDistance;
    private LinguisticVariable lvAngleToTarget;
    private LinguisticVariable lvAngle; //Instance of the LinguisticVariable class which holds FuzzySets in a DB and is processed by the AForge CombinedFuzzy Rule.
    private LinguisticVariable lvAngleMultiplyer; //Instance of the LinguisticVariable class which holds FuzzySets in a DB and is processed by the AForge CombinedFuzzy Rule.
    private LinguisticVariable lvDebug; //Instance of the LinguisticVariable class which holds FuzzySets in a DB and is processed by the AForge CombinedFuzzy Rule.
    private Database fuzzyDB; //store linguistic variables in a manner in which they can be accessed
    // Define all LinguisticVariable names.
    private const string NEAR = "Near";
    private const string MEDIUM = "Medium";
    private const string FAR = "Far";
    private const string CLEAR = "Clear";
    private const string SPACE_LEFT = "Left";
    private const string SPACE_FRONT = "Front";
    private const string SPACE_RIGHT = "Right";
    private const string FAR_LEFT = "FarLeft";
    private const string MEDIUM_LEFT = "MediumLeft";
    private const string NEAR_LEFT = "NearLeft";
    private const string SPOT_ON = "SpotOn";
    private const string NEAR_RIGHT = "NearRight";
    private const string MEDIUM_RIGHT = "MediumRight";
    private const string FAR_RIGHT = "FarRight";
    private const string ANGLE_TO_TARGET = "AngleToTarget";
    private const string VERY_NEGATIVE = "VeryNegative";
    private const string NEGATIVE = "Negative";
    private const string LITTLE_NEGATIVE = "LittleNegative";
    private const string ZERO = "Zero";
    private const string LITTLE_POSITIVE = "LittlePositive";
    private const string POSITIVE = "Positive";
    private const string VERY_POSITIVE = "VeryPositive";
    private const string NO_MULTIPLYER = "NoMultiplyer";
    private const string LITTLE_MULTIPLYER = "LittleMultiplyer";
    private const string MEDIUM_MULTIPLYER = "MediumMultiplyer";
    private const string LARGE_MULTIPLYER = "LargeMultiplyer";
    private const string FALSE = "False";
    private const string TRUE = "True";
    private const string FRONT_DISTANCE = "FrontDistance";
    private const string ANGLE = "Angle";
    private const string ANGLE_MULTIPLYER = "AngleMultiplyer";

    // combinations
    // Angle going right
    private const string angleToTargetIsNearRight = ANGLE_TO_TARGET + " IS " + NEAR_RIGHT;
    private const string angleToTargetIsMediumRight = ANGLE_TO_TARGET + " IS " + MEDIUM_RIGHT;
    private const string angleToTargetIsFarRight = ANGLE_TO_TARGET + " IS " + FAR_RIGHT;
    private const string angleToTargetIsRight = "(" +
            angleToTargetIsNearRight + " OR " +
            angleToTargetIsMediumRight + " OR " +
            angleToTargetIsFarRight + ")";

    // Angle going left
    private const string angleToTargetIsNearLeft = ANGLE_TO_TARGET + " IS " + NEAR_LEFT;
    private const string angleToTargetIsMediumLeft = ANGLE_TO_TARGET + " IS " + MEDIUM_LEFT;
    private const string angleToTargetIsFarLeft = ANGLE_TO_TARGET + " IS " + FAR_LEFT;
    private const string angleToTargetIsLeft = "(" +
            angleToTargetIsNearLeft + " OR " +
            angleToTargetIsMediumLeft + " OR " +
            angleToTargetIsFarLeft + ")";

    // front distance inputs
    private const string frontClear = FRONT_DISTANCE + " IS " + CLEAR;
    private const string frontFar = FRONT_DISTANCE + " IS " + FAR;
    private const string frontMedium = FRONT_DISTANCE + " IS " + MEDIUM;
    private const string frontNear = FRONT_DISTANCE + " IS " + NEAR;
    private const string frontClearOrFar = "(" + frontClear + " OR " + frontFar + ")";
    private const string frontNotClear = FRONT_DISTANCE + " IS NOT " + CLEAR;
    private const string frontNotFar = FRONT_DISTANCE + " IS NOT " + FAR;
    private const string frontNotNear = FRONT_DISTANCE + " IS NOT " + NEAR;

    /// <summary>
    /// Initializes a new instance of the <see cref="FuzzySteer"/> class.
    /// </summary>
    public FuzzySteer(float maxSpeed, float minTurn, SteeringAbility ability) {
        Init(maxSpeed, minTurn, ability);
    }

    /// <summary>
    /// Public, so an existing instance can be rebuilt with new parameters; every set, variable, the
    /// database, the inference system and the rules are created anew.
    /// </summary>
    public void Init(float maxSpeed, float minTurn, SteeringAbility ability) {
        this.maxSpeed = maxSpeed;
        this.minTurn = minTurn;
        SteeringAbility = ability;
        InitFuzzyEngine();
    }

    private void InitFuzzyEngine() {
        InitInputDistanceFuzzySets();
        InitInputAngleFuzzySets();
        InitOutputAngleFuzzySets();
        InitAngleMultiplyerFuzzySets();
        InitOutputDebugFuzzySets();
        InitLinguisticVariables();
        InitDatabase();
        InitInferenceSystem();
        InitRules();
    }

    private void InitInputDistanceFuzzySets() {
        // Breakpoints are fractions of maxSpeed, so the bands scale with the cast length. With
        // maxSpeed 100, Near is full up to 10 and gone at 20, and Medium rises over 10-20 and
        // falls over 40-50. Far spans 40-50-70-80, and Clear rises over 70-80 and stays full
        // beyond.
        float p1 = 0.1f * maxSpeed;
        float p2 = 0.2f * maxSpeed;
        float p3 = 0.4f * maxSpeed;
        float p4 = 0.5f * maxSpeed;
        float p5 = 0.7f * maxSpeed;
        float p6 = 0.8f * maxSpeed;

        fsNear = new FuzzySet(NEAR, new TrapezoidalFunction(
                    p1, p2, TrapezoidalFunction.EdgeType.Right));

        fsMedium = new FuzzySet(MEDIUM, new TrapezoidalFunction(
                    p1, p2, p3, p4));

        fsFar = new FuzzySet(FAR, new TrapezoidalFunction(
                    p3, p4, p5, p6));

        fsClear = new FuzzySet(CLEAR, new TrapezoidalFunction(
                    p5, p6, TrapezoidalFunction.EdgeType.Left));
    }

    /// <summary>
    /// A smaller factor narrows the bands so the racer steers harder for the same angle error;
    /// unknown abilities act like MEDIUM.
    /// </summary>
    private void InitInputAngleFuzzySets() {
        float angle;
        switch (SteeringAbility) {
            // Example: minTurn 100 with POOR gives an angle of 70, so p6 is 38.5 and FarRight is
            // full above 38.5 degrees.
            case SteeringAbility.POOR: angle = minTurn * 0.7f;
                break;
            case SteeringAbility.MEDIUM: angle = minTurn * 0.9f;
                break;
            case SteeringAbility.GOOD: angle = minTurn;
                break;
            default: angle = minTurn * 0.9f;
                break;
        }

        // With minTurn 100 and GOOD, SpotOn is full within ±5 degrees, and FarRight becomes
        // full above 55 degrees.
        float p1 = 0.05f * angle;
        float p2 = 0.1f * angle;
        float p3 = 0.2f * angle;
        float p4 = 0.25f * angle;
        float p5 = 0.45f * angle;
        float p6 = 0.55f * angle;

        fsFarLeft = new FuzzySet(FAR_LEFT,
                new TrapezoidalFunction(-p6, -p5, TrapezoidalFunction.EdgeType.Right));

        fsMediumLeft = new FuzzySet(MEDIUM_LEFT,
                new TrapezoidalFunction(-p6, -p5, -p4, -p3));

        fsNearLeft = new FuzzySet(NEAR_LEFT,
                new TrapezoidalFunction(-p4, -p3, -p2, -p1));

        fsSpotOn = new FuzzySet(SPOT_ON,
                new TrapezoidalFunction(-p2, -p1, p1, p2));

        fsNearRight = new FuzzySet(NEAR_RIGHT,
                new TrapezoidalFunction(p1, p2, p3, p4));

        fsMediumRight = new FuzzySet(MEDIUM_RIGHT,
                new TrapezoidalFunction(p3, p4, p5, p6));

        fsFarRight = new FuzzySet(FAR_RIGHT,
                new TrapezoidalFunction(p5, p6, TrapezoidalFunction.EdgeType.Left));
    }

    private void InitOutputAngleFuzzySets() {
        // Output bands are fixed fractions inside the -1..1 Angle range and mirror each other
        // around 0, so if only Zero fires the centroid is 0.
        float p1 = 0.1f;
        float p2 = 0.2f;
        float p3 = 0.4f;
        float p4 = 0.5f;
        float p5 = 0.7f;
        float p6 = 0.8f;

        fsVeryNegative = new FuzzySet(VERY_NEGATIVE,
                new TrapezoidalFunction(-p6, -p5, TrapezoidalFunction.EdgeType.Right));

        fsNegative = new FuzzySet(NEGATIVE,
                new TrapezoidalFunction(-p6, -p5, -p4, -p3));

        fsLittleNegative = new FuzzySet(LITTLE_NEGATIVE,
                new TrapezoidalFunction(-p4, -p3, -p2, -p1));

        fsZero = new FuzzySet(ZERO,
                new TrapezoidalFunction(-p2, -p1, p1, p2));

        fsLittlePositive = new FuzzySet(LITTLE_POSITIVE,
                new TrapezoidalFunction(p1, p2, p3, p4));

        fsPositive = new FuzzySet(POSITIVE,
                new TrapezoidalFunction(p3, p4, p5, p6));

        fsVeryPositive = new FuzzySet(VERY_POSITIVE,
                new TrapezoidalFunction(p5, p6, TrapezoidalFunction.EdgeType.Left));

    }

    private void InitAngleMultiplyerFuzzySets() {
        // NoMultiplyer covers only 1..1.002 at the bottom of the range, so a Clear front leaves
        // the steering almost unscaled, while LargeMultiplyer rises over 1.7-2.0 and stays full
        // above.
        float p1 = 1.001f;
        float p2 = 1.002f;
        float p3 = 1.1f;
        float p4 = 1.4f;
        float p5 = 1.7f;
        float p6 = 2.0f;

        fsNoMultiplyer = new FuzzySet(NO_MULTIPLYER,
                new TrapezoidalFunction(p1, p2, TrapezoidalFunction.EdgeType.Right));

        fsLittleMultiplyer = new FuzzySet(LITTLE_MULTIPLYER,
                new TrapezoidalFunction(p1, p2, p3, p4));

        fsMediumMultiplyer = new FuzzySet(MEDIUM_MULTIPLYER,
                new TrapezoidalFunction(p3, p4, p5, p6));

        fsLargeMultiplyer = new FuzzySet(LARGE_MULTIPLYER,
                new TrapezoidalFunction(p5, p6, TrapezoidalFunction.EdgeType.Left));
    }

    private void InitOutputDebugFuzzySets() {
        // The debug sets split -1..1 at 0.1: False is full at -1 and fades to 0 at 0.1, and True
        // rises from 0 at 0.1 to full at 1.
        fsFalse = new FuzzySet(FALSE, new TrapezoidalFunction(-1, 0.1f, TrapezoidalFunction.EdgeType.Right));
        fsTrue = new FuzzySet(TRUE, new TrapezoidalFunction(0.1f, 1, TrapezoidalFunction.EdgeType.Left));
    }

    private void InitLinguisticVariables() {
        // Spans 0..maxSpeed, matching GetDistance, which reports maxSpeed when the cast hits
        // nothing.
        lvFrontDistance = new LinguisticVariable(FRONT_DISTANCE, 0, maxSpeed);
        lvFrontDistance.AddLabel(fsNear);
        lvFrontDistance.AddLabel(fsMedium);
        lvFrontDistance.AddLabel(fsFar);
        lvFrontDistance.AddLabel(fsClear);

        // Runs from -p6 to p6 of the angle sets, since FarLeft's left limit and FarRight's right
        // limit are their first and second points; with minTurn 100 and GOOD that is -55..55.
        lvAngleToTarget = new LinguisticVariable(ANGLE_TO_TARGET, fsFarLeft.LeftLimit, fsFarRight.RightLimit);
        lvAngleToTarget.AddLabel(fsFarLeft);
        lvAngleToTarget.AddLabel(fsMediumLeft);
        lvAngleToTarget.AddLabel(fsNearLeft);
        lvAngleToTarget.AddLabel(fsSpotOn);
        lvAngleToTarget.AddLabel(fsNearRight);
        lvAngleToTarget.AddLabel(fsMediumRight);
        lvAngleToTarget.AddLabel(fsFarRight);

        lvAngle = new LinguisticVariable(ANGLE, -1, 1);
        lvAngle.AddLabel(fsVeryNegative);
        lvAngle.AddLabel(fsNegative);
        lvAngle.AddLabel(fsLittleNegative);
        lvAngle.AddLabel(fsZero);
        lvAngle.AddLabel(fsLittlePositive);
        lvAngle.AddLabel(fsPositive);
        lvAngle.AddLabel(fsVeryPositive);

        // The upper end is LargeMultiplyer's right limit 2.0 plus 0.1, giving a range of 1..2.1.
        lvAngleMultiplyer = new LinguisticVariable(ANGLE_MULTIPLYER, 1, fsLargeMultiplyer.RightLimit + 0.1f);
        lvAngleMultiplyer.AddLabel(fsNoMultiplyer);
        lvAngleMultiplyer.AddLabel(fsLittleMultiplyer);
        lvAngleMultiplyer.AddLabel(fsMediumMultiplyer);
        lvAngleMultiplyer.AddLabel(fsLargeMultiplyer);

        lvDebug = new LinguisticVariable("DEBUG", -1, 1);
        lvDebug.AddLabel(fsFalse);
        lvDebug.AddLabel(fsTrue);
    }

    private void InitDatabase() {
        fuzzyDB = new Database();
        fuzzyDB.AddVariable(lvFrontDistance);
        fuzzyDB.AddVariable(lvAngleToTarget);
        fuzzyDB.AddVariable(lvAngleMultiplyer);
        fuzzyDB.AddVariable(lvAngle);
        fuzzyDB.AddVariable(lvDebug);
    }

    private void InitInferenceSystem() {
        // The centroid defuzzifier samples each output variable's range in 50 intervals to reduce
        // the clipped output sets to one number.
        inferenceSystem = new InferenceSystem(fuzzyDB, new CentroidDefuzzifier(50));
    }

    private void InitRules() {
        // The seven angle rules give each input band the mirrored output band. Positive
        // AngleToTarget bands, the Right labels, give negative Angle and negative bands give
        // positive. Wider bands give larger magnitudes.
        inferenceSystem.NewRule("TargetAngle SpotOn - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(SPOT_ON).Then(ANGLE, ZERO));
        inferenceSystem.NewRule("TargetAngle NearLeft - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(NEAR_LEFT).Then(ANGLE, LITTLE_POSITIVE));
        inferenceSystem.NewRule("TargetAngle MediumLeft - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(MEDIUM_LEFT).Then(ANGLE, POSITIVE));
        inferenceSystem.NewRule("TargetAngle FarLeft - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(FAR_LEFT).Then(ANGLE, VERY_POSITIVE));
        inferenceSystem.NewRule("TargetAngle NearRight - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(NEAR_RIGHT).Then(ANGLE, LITTLE_NEGATIVE));
        inferenceSystem.NewRule("TargetAngle MediumRight - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(MEDIUM_RIGHT).Then(ANGLE, NEGATIVE));
        inferenceSystem.NewRule("TargetAngle FarRight - Angle", RuleBuilder.If(ANGLE_TO_TARGET)
                                .Is(FAR_RIGHT).Then(ANGLE, VERY_NEGATIVE));
        // Closer obstacles give larger factors, from NoMultiplyer for Clear to LargeMultiplyer for
        // Near. With maxSpeed 100, a hit at 15 is half Near and half Medium, so Large and Medium
        // both fire at 0.5 and the factor lands between their bands.
        inferenceSystem.NewRule("Front Clear - Angle Multiplyer", RuleBuilder.If(frontClear).Then(ANGLE_MULTIPLYER, NO_MULTIPLYER));
        inferenceSystem.NewRule("Front Far - Angle Multiplyer ", RuleBuilder.If(frontFar).Then(ANGLE_MULTIPLYER, LITTLE_MULTIPLYER));
        inferenceSystem.NewRule("Front Medium - Angle Multiplyer", RuleBuilder.If(frontMedium).Then(ANGLE_MULTIPLYER, MEDIUM_MULTIPLYER));
        inferenceSystem.NewRule("Front Near - Angle Multiplyer", RuleBuilder.If(frontNear).Then(ANGLE_MULTIPLYER, LARGE_MULTIPLYER));
    }

    /// <summary>
    /// Logic based on fuzzy logic to generate steering output.
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="targetPosition"></param>
    /// <param name="angle"></param>
    public void Inference(Transform transform, Vector3 targetPosition, out float angle) {
        // Unit direction to the target, used both for the pitch of the cast and for the horizontal
        // angle.
        Vector3 _targetDirection = (targetPosition - transform.position).normalized;
        RaycastHit hit;

        // Tilts the cast toward the target's pitch: CalculateVerticalAngle is positive for a
        // target below, and a positive rotation about transform.right turns forward downward.
        float verticalAngle = CalculateVerticalAngle(transform, _targetDirection);
        Vector3 _forward = Quaternion.AngleAxis(verticalAngle, transform.right) * transform.forward;

        Debug.DrawRay(transform.position, _forward * maxSpeed, Color.blue);

        Ray ray = new Ray(transform.position, _forward);
        // Sweeps a sphere of radius 5 up to maxSpeed units against trackMask. The return value is
        // not needed, because a miss leaves hit.collider null and GetDistance then reports
        // maxSpeed.
        Physics.SphereCast(ray, 5, out hit, maxSpeed, trackMask);
        inferenceSystem.SetInput(FRONT_DISTANCE, GetDistance(hit));

        // Signed angle in degrees between forward and the target flattened onto the racer's
        // horizontal plane, the quantity the AngleToTarget bands are sized for.
        float horAngle = CalculateHorizontalAngle(transform, _targetDirection, true);
        inferenceSystem.SetInput(ANGLE_TO_TARGET, horAngle);

        try {
            // Angle comes from the angle rules and the factor from the distance rules. Since Angle
            // spans -1..1 and the factor 1..2.1, the product lies within -2.1..2.1.
            angle = inferenceSystem.Evaluate(ANGLE);
            angle *= inferenceSystem.Evaluate(ANGLE_MULTIPLYER);
        }
        catch (Exception ex) {
            // Any failure during evaluation is logged and gives no steering instead of propagating
            // to the caller.
            angle = 0.0f;
            Debug.LogError(ex.Message);
        }
    }

    private float GetDistance(RaycastHit raycast) {
        // A miss leaves a default RaycastHit with no collider, so the distance becomes maxSpeed,
        // which is fully Clear.
        return raycast.collider == null ? maxSpeed : raycast.distance;
    }

    public static float CalculateHorizontalAngle(Transform transform, Vector3 targetDirection, bool signed) {
        // axis is perpendicular to both the target and up; crossing it with -up yields the target
        // direction with its up component removed.
        Vector3 axis = Vector3.Cross(targetDirection, transform.up); //Direction of rotation
        Vector3 horisontal = Vector3.Cross(axis, -transform.up);
        // Vector3.Angle returns 0..180 degrees with no sign.
        float angle = Vector3.Angle(transform.forward, horisontal);

        if (signed) {
            // Positive when the flattened direction leans toward forward × up, which is the
            // racer's left in Unity, and negative toward its right; a target straight ahead gives
            // 0.
            angle *= Vector3.Dot(horisontal, Vector3.Cross(transform.forward, transform.up)) > 0 ? 1 : -1;
        }

        return angle;
    }

    public static float CalculateVerticalAngle(Transform transform, Vector3 targetDirection, bool signed = true) {
        Vector3 temp = transform.forward;
        // the Vector Cross Product produces a new vector that is perpendicular to the two vectors it operates on.
        // we take the cross product of the target direction vector and the transform right vector to get a normal of the vertical plane
        Vector3 tempNormal = Vector3.Cross(targetDirection, transform.right);
        // the target direction projected onto the plane spanned by the forward and up vectors
        Vector3 toTargetRight = Vector3.Cross(tempNormal, -transform.right);
        // create a variable to represent the angle between the forward vector and the projected target direction.
        float angle = Vector3.Angle(temp, toTargetRight);
        // Positive when the target lies below the forward direction, since right × forward points
        // down; a target above gives a negative angle.
        if (signed) {
            angle *= Vector3.Dot(targetDirection, Vector3.Cross(transform.right, temp)) > 0 ? 1 : -1;
        }
        return angle;
    }

    /// <summary>
    /// Builds the rule text that the AForge inference system parses, one builder per rule: If
    /// starts with "IF subject", each call appends a fragment, and Then closes with "THEN variable
    /// IS label" and returns the string. Example: If(ANGLE_TO_TARGET).Is(SPOT_ON).Then(ANGLE, ZERO)
    /// gives "IF AngleToTarget IS SpotOn THEN Angle IS Zero". If also accepts a full clause such as
    /// frontClear. The names must be variables and labels registered in fuzzyDB.
    /// </summary>
    private class RuleBuilder {

        StringBuilder rule;

        private RuleBuilder(string subject) {
            rule = new StringBuilder();
            rule.Append("IF " + subject);
        }

        public static RuleBuilder If(string subject) {
            return new RuleBuilder(subject);
        }

        public RuleBuilder Is(string predicate) {
            rule.Append(" IS " + predicate);
            return this;
        }

        public RuleBuilder IsNot(string predicate) {
            rule.Append(" IS NOT " + predicate);
            return this;
        }

        public RuleBuilder And(string subject) {
            rule.Append(" AND " + subject);
            return this;
        }

        public RuleBuilder Or(string subject) {
            rule.Append(" OR " + subject);
            return this;
        }

        public string Then(string subject, string predicate) {
            rule.Append(" THEN " + subject + " IS " + predicate);
            return rule.ToString();
        }
    }
}
