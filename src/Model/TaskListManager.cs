/*
 * Holds the program's task lists and raises Changed whenever one is added, replaced or removed, or
 * when NumberInProgress is set. It saves them to and loads them from an INI file at
 * PersistenceFilename. The "TaskLists" section holds a comma-separated Names value. Each list has
 * a "TaskList/<name>" section, a "/SortCriteria" subsection and numbered "/Task<i>" subsections.
 * Reading the TaskLists property sorts the stored ArrayList in place, so every index-based loop
 * here walks the lists in name order.
 */
using System;
using System.Collections;
using System.IO;
using IxneLia.SharedCode;

namespace Automate.Model
{
    /// <summary>
    /// Orders TaskList objects case-insensitively by Name; each argument is cast to TaskList, so
    /// any other element type in the sorted list throws InvalidCastException.
    /// </summary>
    public class TaskListComparer : IComparer
    {
        public Int32 Compare(Object x, Object y)
        {
            return new CaseInsensitiveComparer().Compare(((TaskList)x).Name, ((TaskList)y).Name);
        }
    }

    public class TaskListManager
    {
        /// <summary>
        /// Stored and reported only; setting it raises Changed even when the value is unchanged.
        /// </summary>
        private int numberInProgress = 0;
        private ArrayList taskLists = new ArrayList();
        private string persistenceFilename = "";

        public TaskListManager()
        {
        }

        public event ChangedEventHandler Changed;
        public delegate void ChangedEventHandler(object sender, EventArgs e);

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public int NumberInProgress
        {
            get { return numberInProgress; }
            set
            {
                numberInProgress = value;
                OnChanged(EventArgs.Empty);
            }
        }

        public ArrayList TaskLists
        {
            get
            {
                // Sorts the live list rather than a copy, so callers get and can modify the same
                // ArrayList the manager uses.
                taskLists.Sort(new TaskListComparer());
                return taskLists;
            }
        }

        public string PersistenceFilename
        {
            get { return persistenceFilename; }
            set { persistenceFilename = value; }
        }

        public static string BatchTempDirectory
        {
            get { return TaskList.BatchTempDirectory; }
            set { TaskList.BatchTempDirectory = value; }
        }

        public TaskList getTaskList(string taskListName)
        {
            for (int i = 0; i < TaskLists.Count; i++)
            {
                TaskList existingTaskList = (TaskList)TaskLists[i];
                // Name matching uses ordinal, case-sensitive Equals even though sorting ignores
                // case, so "Daily" does not find a list named "daily".
                if (existingTaskList.Name.Equals(taskListName))
                {
                    return existingTaskList;
                }
            }
            return null;
        }

        public bool replaceTaskList(TaskList existingTaskList, TaskList newTaskList)
        {
            bool wasReplaced = false;
            for (int i = 0; i < TaskLists.Count; i++)
            {
                TaskList existing = (TaskList)TaskLists[i];
                // The loop keeps going after a match, so if several entries share the name, each
                // is replaced and Changed fires once per replacement.
                if (existing.Name.Equals(existingTaskList.Name))
                {
                    TaskLists[i] = newTaskList;
                    newTaskList.TaskListManager = this;
                    wasReplaced = true;
                    OnChanged(EventArgs.Empty);
                }
            }
            return wasReplaced;
        }

        public bool addTaskList(TaskList taskList)
        {
            // Names must be unique (case-sensitive); a duplicate is rejected without raising
            // Changed.
            foreach (TaskList existing in taskLists)
            {
                if (existing.Name.Equals(taskList.Name))
                {
                    return false;
                }
            }
            taskLists.Add(taskList);
            taskList.TaskListManager = this;
            OnChanged(EventArgs.Empty);

            return true;
        }

        public bool removeTaskList(TaskList taskList)
        {
            // Removal detaches the list by clearing its TaskListManager back-reference.
            if (taskLists.Contains(taskList))
            {
                taskLists.Remove(taskList);
                taskList.TaskListManager = null;
                OnChanged(EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void loadFromPersistence()
        {
            // Existing lists are dropped before reading, and no Changed is raised for this reset;
            // each loaded list raises Changed through addTaskList.
            taskLists = new ArrayList();

            IniFile ini = new IniFile(PersistenceFilename);

            string taskListNames = ini.getIniParameter("TaskLists", "Names", "");
            StringTokenizer nameTokenizer = new StringTokenizer(taskListNames, ",");
            string taskListName;
            while ((taskListName = nameTokenizer.NextToken()) != null)
            {
                TaskList taskList = new TaskList();
                taskList.Name = taskListName;
                taskList.EmailAddressOnSuccess = ini.getIniParameter("TaskList/" + taskListName, "EmailAddressOnSuccess", "");
                taskList.EmailAddressOnFailure = ini.getIniParameter("TaskList/" + taskListName, "EmailAddressOnFailure", "");
                taskList.SortCriteria.setAttributes(ini.GetINISection("TaskList/" + taskListName + "/SortCriteria"));

                // TaskCount decides how many Task<i> sections are read; with TaskCount=2 the
                // sections "TaskList/A/Task0" and "TaskList/A/Task1" are loaded in that order.
                int taskCount = Convert.ToInt16(ini.getIniParameter("TaskList/" + taskListName, "TaskCount"));
                for (int i = 0; i < taskCount; i++)
                {
                    Task task = loadTask(ini.GetINISection("TaskList/" + taskListName + "/Task" + i));
                    taskList.addTask(task);
                }
                // The return value is ignored, so a name listed twice in Names keeps only its
                // first loaded copy.
                addTaskList(taskList);
            }
        }

        public void saveToPersistence()
        {
            // Locking on the manager stops two saves on the same instance from sharing the
            // temporary file.
            lock (this)
            {
                string originalName = PersistenceFilename;
                string workingName = PersistenceFilename + ".tmp";

                // A leftover temporary file from an earlier failed save is removed first; if it
                // cannot be removed, the save aborts before writing anything.
                File.Delete(workingName);
                if (File.Exists(workingName))
                {
                    throw new Exception("Cannot delete temporary persistence file");
                }
                IniFile ini = new IniFile(workingName);
                ini.setIniParameter("TaskLists", "Names", getTaskListNamesCommaSeperated());

                foreach (TaskList taskList in TaskLists)
                {
                    if (taskList.Name.Length < 1)
                    {
                        // Throwing here leaves a partly written ".tmp" file, but the original file
                        // has not been touched yet.
                        throw new Exception("TaskList name must have length of at least 1");
                    }
                    ini.setIniParameter("TaskList/" + taskList.Name, "EmailAddressOnFailure", taskList.EmailAddressOnFailure);
                    ini.setIniParameter("TaskList/" + taskList.Name, "EmailAddressOnSuccess", taskList.EmailAddressOnSuccess);

                    ini.setIniParameter("TaskList/" + taskList.Name, "TaskCount", taskList.Tasks.Count.ToString());
                    ini.SetINISection("TaskList/" + taskList.Name + "/SortCriteria", taskList.SortCriteria.getAttributes());
                    for (int i = 0; i < taskList.Tasks.Count; i++)
                    {
                        IPersistable task = (IPersistable)taskList.Tasks[i];
                        ini.SetINISection("TaskList/" + taskList.Name + "/Task" + i, task.getAttributes());
                    }
                }

                // The original is replaced only after the whole new file is written, so a failed
                // save never loses the previous data.
                if (File.Exists(originalName) && FileUtil.IsLocked(originalName))
                {
                    throw new Exception("Cannot save because " + originalName + " is locked");
                }

                // File.Delete does not throw for a missing file, and File.Move needs the
                // destination to be absent, hence delete then move.
                File.Delete(originalName);
                File.Move(workingName, originalName);
            }
        }

        /// <summary>
        /// Builds the Names value in sorted order; lists "b" and "A" give "A,b", and no lists gives
        /// an empty string after the trailing comma is trimmed.
        /// </summary>
        public string getTaskListNamesCommaSeperated()
        {
            string taskListNames = "";
            for (int i = 0; i < TaskLists.Count; i++)
            {
                taskListNames += ((TaskList)TaskLists[i]).Name + ",";
            }
            if (taskListNames.Length > 0)
            {
                taskListNames = taskListNames.Substring(0, taskListNames.Length - 1);
            }
            return taskListNames;
        }

        private Task loadTask(Hashtable settings)
        {
            string taskType = (string)settings["Type"];
            // The stored Type is matched against the ToString of a new instance of each task
            // class, so save and load must agree on those strings.
            if (taskType.Equals(new PrintTask().ToString()))
            {
                PrintTask task = new PrintTask();
                task.setAttributes(settings);
                return task;
            }
            else
            {
                if (taskType.Equals(new MacroTask().ToString()))
                {
                    MacroTask task = new MacroTask();
                    task.setAttributes(settings);
                    return task;
                }
                else
                {
                    if (taskType.Equals(new ExportTask().ToString()))
                    {
                        ExportTask task = new ExportTask();
                        task.setAttributes(settings);
                        return task;
                    }
                    else
                    {
                        // This exception escapes loadFromPersistence, leaving only the lists
                        // loaded before the failing one.
                        throw new Exception("Unsupported task type: " + taskType);
                    }
                }
            }
        }
    }
}
