/*
 * Hands out preallocated objects like a stack: GetT takes the slot at CurrentIndex and nulls it,
 * and a returned object goes into the slot just below. Slots below CurrentIndex are empty, and
 * those at or above it hold available objects.
 */
using System;
using UnityEngine;

public class TPool<T> where T : TPoolMember, new() {

    public T[] TMemory;

    public TPool(int capacity, int selfExtendingValue = 0, bool isTest = false) {
        Capacity = capacity;
        TMemory = new T[Capacity];
        for (int i = 0; i < Capacity; i++) {
            TMemory[i] = new T();
        }
        SelfExtendingValue = selfExtendingValue;
        IsTest = isTest;
    }

    public int Capacity { get; private set; }

    public int CurrentIndex { get; private set; }

    public int SelfExtendingValue { get; private set; }

    public bool IsTest;

    public T GetT() {
        // Grows only when every object is handed out and SelfExtendingValue is non-zero; for
        // example, capacity 4 with extension 2 grows to 6 on the fifth request. With an extension
        // of 0, such a request indexes past the array.
        if (SelfExtendingValue != 0 && CurrentIndex == TMemory.Length) {
            ExtendMemory();
        }
        T t = TMemory[CurrentIndex];
        TMemory[CurrentIndex] = null;
        CurrentIndex++;
        return t;
    }

    public void GiveBackT(T t) {
        CurrentIndex--;
        // Clears the object before storing it, unlike GiveBackTWithoutClear.
        t.Clear();
        TMemory[CurrentIndex] = t;
    }

    public void GiveBackTWithoutClear(T t) {
        CurrentIndex--;
        TMemory[CurrentIndex] = t;
    }

    private void ExtendMemory() {
        T[] newT = new T[Capacity + SelfExtendingValue];
        for (int i = 0; i < Capacity; i++) {
            newT[i] = TMemory[i];
        }
        for (int i = Capacity; i < Capacity + SelfExtendingValue; i++) {
            newT[i] = new T();
        }
        TMemory = newT;  
        Log.Writeln(Log.INFO, "TPoolMemory extended: " + Capacity + " -> " + (Capacity + SelfExtendingValue));
        Capacity = Capacity + SelfExtendingValue;            
    }

    public T GetRandomT() {
        // Picks from the slots at or above CurrentIndex, which hold the items still in the pool.
        return TMemory[UnityEngine.Random.Range(CurrentIndex, TMemory.Length)];
    }
}
