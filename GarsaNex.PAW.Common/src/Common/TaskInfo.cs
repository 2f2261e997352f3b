/*
 * Bundles a task name with its executer and progress dialog; ToString returns the name, so
 * displays show it.
 */
namespace GarsaNex.PAW.Common
{
    public class TaskInfo
    {
        public TaskExecuter EXE;
        public string Name;
        public ProgressDialog PD;

        public TaskInfo(string name, TaskExecuter exe, ProgressDialog pd)
        {
            EXE = exe;
            Name = name;
            PD = pd;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
