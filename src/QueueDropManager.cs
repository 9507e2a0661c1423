/*
 * Keeps one lazily created queue of callbacks: AddDrop stores actions in arrival order, and each
 * Next call removes and runs the oldest one, doing nothing when the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QueueDropManager
{
    private static QueueDropManager _instance;
    Queue<Action> dropQueue = new Queue<Action>();
    public QueueDropManager()
    {
    }

    public static QueueDropManager Instance
    {
        get
        {
            // The instance is created on first access, so every caller of Instance shares one
            // queue.
            if(_instance == null)
            {
                _instance = new QueueDropManager();
            }
            return _instance;
        }
    }

    public void AddDrop(Action act)
    {
        dropQueue.Enqueue(act);
    }

    public void Next()
    {
        if(dropQueue.Count > 0)
        {
            // The action is dequeued before it runs, so any AddDrop or Next call it makes sees the
            // queue without it.
            Action act = dropQueue.Dequeue();
            act();
        }
    }

}
