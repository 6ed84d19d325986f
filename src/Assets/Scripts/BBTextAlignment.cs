/*
 * Names four horizontal text alignments: centered, justified, left and right.
 */
using UnityEngine;

public enum BBTextAlignment {
	CENTER,
	JUSTIFY,
	LEFT,
	RIGHT  
}
