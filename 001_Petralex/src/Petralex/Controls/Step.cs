/*
 * A named, colored step, and an observable collection of steps that raises change notifications
 * when steps are added or removed.
 */
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Petralex.Controls
{
    public class Step
    {
        public Color StepColor { get; set; }
        public string StepName { get; set; }
        public Step()
        {
        }
    }

    public class StepCollection : ObservableCollection<Step>
    {
        public StepCollection() { }
    }
}
