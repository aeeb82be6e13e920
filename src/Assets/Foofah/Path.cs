using System.Collections.Generic;

namespace Assets.Foofah
{
    /// <summary>
    /// Ordered sequence of steps forming one candidate solution; order matters.
    /// </summary>
    public class Path
    {
        //LIST of steps
        internal List<Step> Steps;

        //constructor - initialize the LIST of steps
        internal Path()
        {
           // Starts empty so steps can be appended during search.
           this.Steps = new List<Step>();
        }


    }

}
