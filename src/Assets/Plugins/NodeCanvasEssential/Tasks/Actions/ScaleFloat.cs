/*
 * Linearly remaps value from the source range to the result range. The result goes into target
 * when target is bound and otherwise overwrites value itself. Nothing is computed when value is
 * unset, but the action still succeeds.
 */
using NodeCanvas.Framework;


namespace NodeCanvas.Tasks.Actions
{

    [ParadoxNotion.Design.Category( "✫ Blackboard" )]
    [ParadoxNotion.Design.Description( "Scale a float to be between two numbers" )]
    public class ScaleFloat : ActionTask {

        public BBParameter<float> value;
        public BBParameter<float> target;
        public BBParameter<float> sourceMin;
        public BBParameter<float> sourceMax;
        public BBParameter<float> resultMin;
        public BBParameter<float> resultMax;
        public BBParameter<bool> clamp;

        public override string info {
            get
                { return float.IsNaN( target.value ) && target.isNoneOrNull == false
                        ? $"{target} = {value} ({sourceMin} : {sourceMax}) -> ({resultMin} : {resultMax})"
                        : $"{value} ({sourceMin} : {sourceMax}) -> ({resultMin} : {resultMax})"; }
        }

        // Scales a value to a result within a range.
        public override void OnExecute() {
            if ( value.isNoneOrNull == false ) {
                // Clamping writes back into value, so the source variable changes even when the
                // result goes to target.
                if ( clamp.value ) { value.value = UnityEngine.Mathf.Clamp(value.value, sourceMin.value, sourceMax.value); }

                if ( target.isDefined ) {
                    // For example, value 5, source 0 to 10 and result 0 to 100 give 50. When
                    // sourceMin equals sourceMax the division is by zero, which gives an infinite
                    // or NaN float.
                    target.value = resultMin.value + ( value.value - sourceMin.value ) * ( resultMax.value - resultMin.value ) / ( sourceMax.value - sourceMin.value );
                }
                else {
                    value.value = resultMin.value + ( value.value - sourceMin.value ) * ( resultMax.value - resultMin.value ) / ( sourceMax.value - sourceMin.value );
                }
            }

            EndAction(true);
        }
    }

}
