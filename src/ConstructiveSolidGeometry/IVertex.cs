/*
 * Contract for vertex types: settable position, cloning, flipping and interpolation toward another
 * vertex.
 */
using UnityEngine;

namespace ConstructiveSolidGeometry {
    public interface IVertex {
        Vector3 pos { get; set; }
        IVertex clone();
        void flip();
        IVertex interpolate(IVertex other, float t);
    }


}
