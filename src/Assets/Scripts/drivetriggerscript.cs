/*
 * Only stores a reference to a carscript for other code to read.
 */
using UnityEngine;

public class drivetriggerscript : MonoBehaviour
{
    public carscript Car;
}
