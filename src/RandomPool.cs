/*
 * Hands out values at random without replacement from a pool built in proportion to the weights,
 * so draws follow the weighted shares closely. Refill rebuilds the whole pool and drops any
 * leftovers, whenever the pool is empty or below refillBelow.
 */
using System.Collections.Generic;

public class RandomPool
{
    float[] _weights;
    object[] _values;
    int _poolSize;
    int _refillBelow;
    List<object> _pool = new List<object>();
    System.Random _random = new System.Random();

    public RandomPool(float[] weights, object[] values, int poolSize, int refillBelow)
    {
        _weights = weights;
        _values = values;
        _poolSize = poolSize;
        _refillBelow = refillBelow;
    }

    // Each value gets its share of the pool by weight; the rounded running totals add up to poolSize.
    void Refill()
    {
        _pool.Clear();
        float total = 0;
        foreach (var w in _weights)
            total += w;
        float sum = 0;
        int filled = 0;
        for (int i = 0; i < _values.Length; i++)
        {
            sum += _weights[i];
            // Weights {1,2} with poolSize 10 give a total of 3. The first value fills up to
            // round(3.33)=3 and the second up to round(10)=10, so they get 3 and 7 entries.
            // weights needs at least as many entries as values.
            int upTo = (int)System.Math.Round(sum / total * _poolSize);
            for (; filled < upTo; filled++)
                _pool.Add(_values[i]);
        }
    }

    public object PopValueFromRandomPool()
    {
        if (_pool.Count == 0 || _pool.Count < _refillBelow)
            Refill();
        int i = _random.Next(_pool.Count);
        object value = _pool[i];
        _pool.RemoveAt(i);
        return value;
    }
}
