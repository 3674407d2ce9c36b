// Stand-in for the vehicle package's damage part (EVP.VehicleDamage): its meshes are the renderer's,
// so repairing only prints.
using System;
using UnityEngine;

namespace EVP
{
    public class VehicleDamage : MonoBehaviour
    {
        public void Repair() => Console.WriteLine("[vehicle] " + name + " is repaired");
    }
}
