/*
 * Stages the ad break as a Field. The main dog is set up as a figure that can't be touched,
 * standing in the background territory. Init records itself as the static instance, runs the base
 * setup, configures the dog, calls Post and plays the open sound. The dog greets when the open
 * completes. Thanks, called from AdManager on a shown ad, swaps in a thank-you line, a pose and a
 * bouquet. Update drives FieldUpdate each frame.
 */
using System;
using UnityEngine;

public class FieldAds : Field
{
	private float ads_elapsed_time;
	public static FieldAds instance;

	public override void Init( Manager m )
	{
		instance = this;
		data = m.data;

		base.Init( m );

		// 犬の設定
		main_dog.touch.SetEnabled(false);
		main_dog.SetManager( this );
		main_dog.FieldCookingMask();

		main_dog.SetDir( Entity.Dir.Down );
		main_dog.SetState( Character.State.Stay );
		main_dog.SetPose( CharacterParts.Pose.Stay_3 );
		main_dog.SetExpireTime( -1.0f );
		main_dog.SetGraphics();

		Post();

		Sound.PlaySe( Sound.SeType.FieldOpen );
	}

	protected override void Post()
	{
		main_dog.SetTerritory( GetTerritory( Territory.Type.Background ) );
		main_dog.SetPurposePos( Target.Purpose.AnonymousEnter, Route.SpecificID.None );
	}

	public override Territory GetDefaultTerritory()
	{
		return GetTerritory( Territory.Type.Background );
	}

	protected override void CompletedOpen( bool first_time )
	{
		// Picks the Japanese greeting when data.lang is Ja, and the default one otherwise.
		ads_elapsed_time = 0.0f;

	   	main_dog.SetDesignedSpeech( 
		   	(data.lang == Data.eLang.Ja ? Speech.TextPattern.SEE_YOU2_JA : Speech.TextPattern.SEE_YOU2) , 2.0f );
	}

	private void Update()
	{
		FieldUpdate();
	}

	public void Thanks()
	{
	   	main_dog.SetDesignedSpeech( Speech.TextPattern.THANK_YOU, 2.0f );
	   	main_dog.SetPose( CharacterParts.Pose.Stay_1 );
		// The bouquet gets the same mask as the dog so it draws with it.
		var item = main_dog.AddItem( Item.Type.Bouquet );
		item.FieldCookingMask();
	   	main_dog.SetGraphics();
	}



}
