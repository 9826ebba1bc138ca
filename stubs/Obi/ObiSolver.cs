// Stand-in for Obi: the solver component, which simulates nothing here.
using UnityEngine;

namespace Obi
{
    public class ObiSolver : MonoBehaviour { }
}
