/*
 * Holds weapon setup for each hand: the weapon object, whether it shows a trail and with which
 * material, and whether it fires a bullet, with that bullet's mesh, material and trail material.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Pre Setup/Weapon")]
public class PreSetupWeapon : MonoBehaviour {

	// weapon object
	public GameObject rightWeapon;
	public GameObject leftWeapon;

	// weapon trail effect
	public bool rightTrailEffect;
	public bool leftTrailEffect;
	public Material rightTrailMaterial;
	public Material leftTrailMaterial;

	// bullet object
	public bool rightBullet;
	public bool leftBullet;
	public Mesh rightBulletMesh;
	public Mesh leftBulletMesh;
	
	public Material rightBulletMaterial;
	public Material leftBulletMaterial;
	
	public Material rightBulletTrailMaterial;
	public Material leftBulletTrailMaterial;
}
