/*
 * Holds the custom tasks of one priority tier and runs the first desired one until it reports
 * finished, then looks again. The static AddTask routes a task to one of five tier instances on
 * the brain by TaskPriority. A chosen task is kept even if it stops being desired, and it gets
 * Exit when it finishes or when the state is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskState : IHumanState
{
    //A state that runs longer term tasks, which can be queued. Each one needs a special bool that says whether it's desired and a cslass that includes wahtever it is you want to do. There are a bunch of classes that represent each such task.


    //each state is checked in order, and returns and takes the most importnat 

    public Brain brain;
    ICustomTask currentTask;
    public List<ICustomTask> tasks;
    public bool isDesired { get; set; }

    public enum TaskPriority {Super, High, Low, Ultimate, VeryLow};
    FollowThroughState followThroughState;

    public TaskState(Brain useThisBrain)
    {
        brain = useThisBrain;
        tasks = new List<ICustomTask>();
    }

    public bool areAnyTasksDesired
    {
        get
        {
            foreach(ICustomTask custom in tasks)
            {
                if(custom.IsDesired(brain))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the first desired task in list order, which after AddTask's sort is the one with the
    /// smallest priority value.
    /// </summary>
    public ICustomTask GetMostImportantDesiredTask()
    {
        foreach (ICustomTask custom in tasks)
        {
            if (custom.IsDesired(brain))
            {
                return custom;
            }
        }
        return null;
    }

    public void AddTask(ICustomTask task)
    {
        tasks.Add(task);
        // An ascending sort after each add keeps the list ordered by priority. List.Sort is not
        // stable, so tasks of equal priority may not keep their insertion order.
        tasks.Sort((ICustomTask a, ICustomTask b) => {
            return a.priority.CompareTo(b.priority);
        });
    }

    public static void AddTask(Brain brain, ICustomTask task, TaskPriority taskPriority = TaskPriority.Low)
    {
        if(taskPriority == TaskState.TaskPriority.Ultimate) {
            brain.brainStates.taskStateUltimatePriority.AddTask(task);
        }
        if(taskPriority == TaskState.TaskPriority.Super) {
            brain.brainStates.taskStateSuperPriority.AddTask(task);
        }
        else if (taskPriority == TaskState.TaskPriority.High)
        {
            brain.brainStates.taskStateHighPriority.AddTask(task);
        }
        else if (taskPriority == TaskState.TaskPriority.Low)
        {
            brain.brainStates.taskStateLowPriority.AddTask(task);
        }
        else if (taskPriority == TaskPriority.VeryLow)
        {
            brain.brainStates.taskStateVeryLowPriority.AddTask(task);
        }
    }

    public void Enter()
    {
        brain.does.SetUrgent(false);
    }

    public void Exit()
    {
        if(currentTask != null)
        { 
            currentTask.Exit(brain);
            currentTask = null;
        }
        followThroughState = FollowThroughState.NotStarted;
    }

    public bool CheckIfDesired()
    {
        return areAnyTasksDesired;
    }

    public bool IsStillDesired()
    {
        // A task already under way keeps the state selected even if no task is desired anymore.
        if(currentTask != null)
        {
            return true;
        }
        return CheckIfDesired();
    }

    public void Update()
    {
        // A new task is picked only when none is held or the held one has not started, so a task
        // in progress is never preempted by a more important one.
        if(followThroughState == FollowThroughState.NotStarted || currentTask == null)
        {
            ICustomTask mostImportantTask = GetMostImportantDesiredTask();
            if(mostImportantTask != null)
            {
                currentTask = mostImportantTask;
            } else
            {
                isDesired = false;
                return;
            }

        }
        currentTask.DoTask(brain, out followThroughState);
        if(followThroughState == FollowThroughState.Finished)
        {
            isDesired = false;
            currentTask.Exit(brain);
            currentTask = null;
        }

    }

}
