namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {

        internal static string Horoscope2310 {
            get {
                return ResourceManager.GetString("Horoscope2310", resourceCulture);
            }
        }

        internal static string Horoscope2311 {
            get {
                return ResourceManager.GetString("Horoscope2311", resourceCulture);
            }
        }

        internal static string Horoscope2312 {
            get {
                return ResourceManager.GetString("Horoscope2312", resourceCulture);
            }
        }

        internal static string Horoscope2313 {
            get {
                return ResourceManager.GetString("Horoscope2313", resourceCulture);
            }
        }

        internal static string Horoscope2314 {
            get {
                return ResourceManager.GetString("Horoscope2314", resourceCulture);
            }
        }

        internal static string Horoscope2315 {
            get {
                return ResourceManager.GetString("Horoscope2315", resourceCulture);
            }
        }

        internal static string Horoscope2316 {
            get {
                return ResourceManager.GetString("Horoscope2316", resourceCulture);
            }
        }

        internal static string Horoscope2317 {
            get {
                return ResourceManager.GetString("Horoscope2317", resourceCulture);
            }
        }

        internal static string Horoscope2318 {
            get {
                return ResourceManager.GetString("Horoscope2318", resourceCulture);
            }
        }

        internal static string Horoscope2319 {
            get {
                return ResourceManager.GetString("Horoscope2319", resourceCulture);
            }
        }

        internal static string Horoscope232 {
            get {
                return ResourceManager.GetString("Horoscope232", resourceCulture);
            }
        }

        internal static string Horoscope2320 {
            get {
                return ResourceManager.GetString("Horoscope2320", resourceCulture);
            }
        }

        internal static string Horoscope2321 {
            get {
                return ResourceManager.GetString("Horoscope2321", resourceCulture);
            }
        }

        internal static string Horoscope2322 {
            get {
                return ResourceManager.GetString("Horoscope2322", resourceCulture);
            }
        }

        internal static string Horoscope2323 {
            get {
                return ResourceManager.GetString("Horoscope2323", resourceCulture);
            }
        }

        internal static string Horoscope2324 {
            get {
                return ResourceManager.GetString("Horoscope2324", resourceCulture);
            }
        }

        internal static string Horoscope2325 {
            get {
                return ResourceManager.GetString("Horoscope2325", resourceCulture);
            }
        }

        internal static string Horoscope2326 {
            get {
                return ResourceManager.GetString("Horoscope2326", resourceCulture);
            }
        }

        internal static string Horoscope2327 {
            get {
                return ResourceManager.GetString("Horoscope2327", resourceCulture);
            }
        }

        internal static string Horoscope2328 {
            get {
                return ResourceManager.GetString("Horoscope2328", resourceCulture);
            }
        }

        internal static string Horoscope2329 {
            get {
                return ResourceManager.GetString("Horoscope2329", resourceCulture);
            }
        }

        internal static string Horoscope233 {
            get {
                return ResourceManager.GetString("Horoscope233", resourceCulture);
            }
        }

        internal static string Horoscope2330 {
            get {
                return ResourceManager.GetString("Horoscope2330", resourceCulture);
            }
        }

        internal static string Horoscope2331 {
            get {
                return ResourceManager.GetString("Horoscope2331", resourceCulture);
            }
        }

        internal static string Horoscope2332 {
            get {
                return ResourceManager.GetString("Horoscope2332", resourceCulture);
            }
        }

        internal static string Horoscope2333 {
            get {
                return ResourceManager.GetString("Horoscope2333", resourceCulture);
            }
        }

        internal static string Horoscope2334 {
            get {
                return ResourceManager.GetString("Horoscope2334", resourceCulture);
            }
        }

        internal static string Horoscope2335 {
            get {
                return ResourceManager.GetString("Horoscope2335", resourceCulture);
            }
        }

        internal static string Horoscope2336 {
            get {
                return ResourceManager.GetString("Horoscope2336", resourceCulture);
            }
        }

        internal static string Horoscope2337 {
            get {
                return ResourceManager.GetString("Horoscope2337", resourceCulture);
            }
        }

        internal static string Horoscope2338 {
            get {
                return ResourceManager.GetString("Horoscope2338", resourceCulture);
            }
        }

        internal static string Horoscope2339 {
            get {
                return ResourceManager.GetString("Horoscope2339", resourceCulture);
            }
        }

        internal static string Horoscope234 {
            get {
                return ResourceManager.GetString("Horoscope234", resourceCulture);
            }
        }

        internal static string Horoscope2340 {
            get {
                return ResourceManager.GetString("Horoscope2340", resourceCulture);
            }
        }

        internal static string Horoscope2341 {
            get {
                return ResourceManager.GetString("Horoscope2341", resourceCulture);
            }
        }

        internal static string Horoscope2342 {
            get {
                return ResourceManager.GetString("Horoscope2342", resourceCulture);
            }
        }

        internal static string Horoscope2343 {
            get {
                return ResourceManager.GetString("Horoscope2343", resourceCulture);
            }
        }

        internal static string Horoscope2344 {
            get {
                return ResourceManager.GetString("Horoscope2344", resourceCulture);
            }
        }

        internal static string Horoscope2345 {
            get {
                return ResourceManager.GetString("Horoscope2345", resourceCulture);
            }
        }

        internal static string Horoscope2346 {
            get {
                return ResourceManager.GetString("Horoscope2346", resourceCulture);
            }
        }

        internal static string Horoscope2347 {
            get {
                return ResourceManager.GetString("Horoscope2347", resourceCulture);
            }
        }

        internal static string Horoscope2348 {
            get {
                return ResourceManager.GetString("Horoscope2348", resourceCulture);
            }
        }

        internal static string Horoscope2349 {
            get {
                return ResourceManager.GetString("Horoscope2349", resourceCulture);
            }
        }

        internal static string Horoscope235 {
            get {
                return ResourceManager.GetString("Horoscope235", resourceCulture);
            }
        }

        internal static string Horoscope2350 {
            get {
                return ResourceManager.GetString("Horoscope2350", resourceCulture);
            }
        }

        internal static string Horoscope2351 {
            get {
                return ResourceManager.GetString("Horoscope2351", resourceCulture);
            }
        }

        internal static string Horoscope2352 {
            get {
                return ResourceManager.GetString("Horoscope2352", resourceCulture);
            }
        }

        internal static string Horoscope2353 {
            get {
                return ResourceManager.GetString("Horoscope2353", resourceCulture);
            }
        }

        internal static string Horoscope2354 {
            get {
                return ResourceManager.GetString("Horoscope2354", resourceCulture);
            }
        }

        internal static string Horoscope2355 {
            get {
                return ResourceManager.GetString("Horoscope2355", resourceCulture);
            }
        }

        internal static string Horoscope2356 {
            get {
                return ResourceManager.GetString("Horoscope2356", resourceCulture);
            }
        }

        internal static string Horoscope2357 {
            get {
                return ResourceManager.GetString("Horoscope2357", resourceCulture);
            }
        }

        internal static string Horoscope2358 {
            get {
                return ResourceManager.GetString("Horoscope2358", resourceCulture);
            }
        }

        internal static string Horoscope2359 {
            get {
                return ResourceManager.GetString("Horoscope2359", resourceCulture);
            }
        }

        internal static string Horoscope236 {
            get {
                return ResourceManager.GetString("Horoscope236", resourceCulture);
            }
        }

        internal static string Horoscope2360 {
            get {
                return ResourceManager.GetString("Horoscope2360", resourceCulture);
            }
        }

        internal static string Horoscope2361 {
            get {
                return ResourceManager.GetString("Horoscope2361", resourceCulture);
            }
        }

        internal static string Horoscope2362 {
            get {
                return ResourceManager.GetString("Horoscope2362", resourceCulture);
            }
        }

        internal static string Horoscope2363 {
            get {
                return ResourceManager.GetString("Horoscope2363", resourceCulture);
            }
        }

        internal static string Horoscope2364 {
            get {
                return ResourceManager.GetString("Horoscope2364", resourceCulture);
            }
        }

        internal static string Horoscope2365 {
            get {
                return ResourceManager.GetString("Horoscope2365", resourceCulture);
            }
        }

        internal static string Horoscope2366 {
            get {
                return ResourceManager.GetString("Horoscope2366", resourceCulture);
            }
        }

        internal static string Horoscope2367 {
            get {
                return ResourceManager.GetString("Horoscope2367", resourceCulture);
            }
        }

        internal static string Horoscope2368 {
            get {
                return ResourceManager.GetString("Horoscope2368", resourceCulture);
            }
        }

        internal static string Horoscope2369 {
            get {
                return ResourceManager.GetString("Horoscope2369", resourceCulture);
            }
        }

        internal static string Horoscope237 {
            get {
                return ResourceManager.GetString("Horoscope237", resourceCulture);
            }
        }

        internal static string Horoscope2370 {
            get {
                return ResourceManager.GetString("Horoscope2370", resourceCulture);
            }
        }

        internal static string Horoscope2371 {
            get {
                return ResourceManager.GetString("Horoscope2371", resourceCulture);
            }
        }

        internal static string Horoscope2372 {
            get {
                return ResourceManager.GetString("Horoscope2372", resourceCulture);
            }
        }

        internal static string Horoscope2373 {
            get {
                return ResourceManager.GetString("Horoscope2373", resourceCulture);
            }
        }

        internal static string Horoscope2374 {
            get {
                return ResourceManager.GetString("Horoscope2374", resourceCulture);
            }
        }

        internal static string Horoscope2375 {
            get {
                return ResourceManager.GetString("Horoscope2375", resourceCulture);
            }
        }

        internal static string Horoscope2376 {
            get {
                return ResourceManager.GetString("Horoscope2376", resourceCulture);
            }
        }

        internal static string Horoscope2377 {
            get {
                return ResourceManager.GetString("Horoscope2377", resourceCulture);
            }
        }

        internal static string Horoscope2378 {
            get {
                return ResourceManager.GetString("Horoscope2378", resourceCulture);
            }
        }

        internal static string Horoscope2379 {
            get {
                return ResourceManager.GetString("Horoscope2379", resourceCulture);
            }
        }

        internal static string Horoscope238 {
            get {
                return ResourceManager.GetString("Horoscope238", resourceCulture);
            }
        }

        internal static string Horoscope2380 {
            get {
                return ResourceManager.GetString("Horoscope2380", resourceCulture);
            }
        }

        internal static string Horoscope2381 {
            get {
                return ResourceManager.GetString("Horoscope2381", resourceCulture);
            }
        }

        internal static string Horoscope2382 {
            get {
                return ResourceManager.GetString("Horoscope2382", resourceCulture);
            }
        }

        internal static string Horoscope2383 {
            get {
                return ResourceManager.GetString("Horoscope2383", resourceCulture);
            }
        }

        internal static string Horoscope2384 {
            get {
                return ResourceManager.GetString("Horoscope2384", resourceCulture);
            }
        }

        internal static string Horoscope2385 {
            get {
                return ResourceManager.GetString("Horoscope2385", resourceCulture);
            }
        }

        internal static string Horoscope2386 {
            get {
                return ResourceManager.GetString("Horoscope2386", resourceCulture);
            }
        }

        internal static string Horoscope2387 {
            get {
                return ResourceManager.GetString("Horoscope2387", resourceCulture);
            }
        }

        internal static string Horoscope2388 {
            get {
                return ResourceManager.GetString("Horoscope2388", resourceCulture);
            }
        }

        internal static string Horoscope2389 {
            get {
                return ResourceManager.GetString("Horoscope2389", resourceCulture);
            }
        }

        internal static string Horoscope239 {
            get {
                return ResourceManager.GetString("Horoscope239", resourceCulture);
            }
        }

        internal static string Horoscope2390 {
            get {
                return ResourceManager.GetString("Horoscope2390", resourceCulture);
            }
        }

        internal static string Horoscope2391 {
            get {
                return ResourceManager.GetString("Horoscope2391", resourceCulture);
            }
        }

        internal static string Horoscope2392 {
            get {
                return ResourceManager.GetString("Horoscope2392", resourceCulture);
            }
        }

        internal static string Horoscope2393 {
            get {
                return ResourceManager.GetString("Horoscope2393", resourceCulture);
            }
        }

        internal static string Horoscope2394 {
            get {
                return ResourceManager.GetString("Horoscope2394", resourceCulture);
            }
        }

        internal static string Horoscope2395 {
            get {
                return ResourceManager.GetString("Horoscope2395", resourceCulture);
            }
        }

        internal static string Horoscope2396 {
            get {
                return ResourceManager.GetString("Horoscope2396", resourceCulture);
            }
        }

        internal static string Horoscope2397 {
            get {
                return ResourceManager.GetString("Horoscope2397", resourceCulture);
            }
        }

        internal static string Horoscope2398 {
            get {
                return ResourceManager.GetString("Horoscope2398", resourceCulture);
            }
        }

        internal static string Horoscope2399 {
            get {
                return ResourceManager.GetString("Horoscope2399", resourceCulture);
            }
        }

        internal static string Horoscope24 {
            get {
                return ResourceManager.GetString("Horoscope24", resourceCulture);
            }
        }

        internal static string Horoscope240 {
            get {
                return ResourceManager.GetString("Horoscope240", resourceCulture);
            }
        }

        internal static string Horoscope2400 {
            get {
                return ResourceManager.GetString("Horoscope2400", resourceCulture);
            }
        }

        internal static string Horoscope2401 {
            get {
                return ResourceManager.GetString("Horoscope2401", resourceCulture);
            }
        }

        internal static string Horoscope2402 {
            get {
                return ResourceManager.GetString("Horoscope2402", resourceCulture);
            }
        }

        internal static string Horoscope2403 {
            get {
                return ResourceManager.GetString("Horoscope2403", resourceCulture);
            }
        }

        internal static string Horoscope2404 {
            get {
                return ResourceManager.GetString("Horoscope2404", resourceCulture);
            }
        }

        internal static string Horoscope2405 {
            get {
                return ResourceManager.GetString("Horoscope2405", resourceCulture);
            }
        }

        internal static string Horoscope2406 {
            get {
                return ResourceManager.GetString("Horoscope2406", resourceCulture);
            }
        }

        internal static string Horoscope2407 {
            get {
                return ResourceManager.GetString("Horoscope2407", resourceCulture);
            }
        }

        internal static string Horoscope2408 {
            get {
                return ResourceManager.GetString("Horoscope2408", resourceCulture);
            }
        }

        internal static string Horoscope2409 {
            get {
                return ResourceManager.GetString("Horoscope2409", resourceCulture);
            }
        }

        internal static string Horoscope241 {
            get {
                return ResourceManager.GetString("Horoscope241", resourceCulture);
            }
        }

        internal static string Horoscope2410 {
            get {
                return ResourceManager.GetString("Horoscope2410", resourceCulture);
            }
        }

        internal static string Horoscope2411 {
            get {
                return ResourceManager.GetString("Horoscope2411", resourceCulture);
            }
        }

        internal static string Horoscope2412 {
            get {
                return ResourceManager.GetString("Horoscope2412", resourceCulture);
            }
        }

        internal static string Horoscope2413 {
            get {
                return ResourceManager.GetString("Horoscope2413", resourceCulture);
            }
        }

        internal static string Horoscope2414 {
            get {
                return ResourceManager.GetString("Horoscope2414", resourceCulture);
            }
        }

        internal static string Horoscope2415 {
            get {
                return ResourceManager.GetString("Horoscope2415", resourceCulture);
            }
        }

        internal static string Horoscope2416 {
            get {
                return ResourceManager.GetString("Horoscope2416", resourceCulture);
            }
        }

        internal static string Horoscope2417 {
            get {
                return ResourceManager.GetString("Horoscope2417", resourceCulture);
            }
        }

        internal static string Horoscope2418 {
            get {
                return ResourceManager.GetString("Horoscope2418", resourceCulture);
            }
        }

        internal static string Horoscope2419 {
            get {
                return ResourceManager.GetString("Horoscope2419", resourceCulture);
            }
        }

        internal static string Horoscope242 {
            get {
                return ResourceManager.GetString("Horoscope242", resourceCulture);
            }
        }

        internal static string Horoscope2420 {
            get {
                return ResourceManager.GetString("Horoscope2420", resourceCulture);
            }
        }

        internal static string Horoscope2421 {
            get {
                return ResourceManager.GetString("Horoscope2421", resourceCulture);
            }
        }

        internal static string Horoscope2422 {
            get {
                return ResourceManager.GetString("Horoscope2422", resourceCulture);
            }
        }

        internal static string Horoscope2423 {
            get {
                return ResourceManager.GetString("Horoscope2423", resourceCulture);
            }
        }

        internal static string Horoscope2424 {
            get {
                return ResourceManager.GetString("Horoscope2424", resourceCulture);
            }
        }

        internal static string Horoscope2425 {
            get {
                return ResourceManager.GetString("Horoscope2425", resourceCulture);
            }
        }

        internal static string Horoscope2426 {
            get {
                return ResourceManager.GetString("Horoscope2426", resourceCulture);
            }
        }

        internal static string Horoscope2427 {
            get {
                return ResourceManager.GetString("Horoscope2427", resourceCulture);
            }
        }

        internal static string Horoscope2428 {
            get {
                return ResourceManager.GetString("Horoscope2428", resourceCulture);
            }
        }

        internal static string Horoscope2429 {
            get {
                return ResourceManager.GetString("Horoscope2429", resourceCulture);
            }
        }

        internal static string Horoscope243 {
            get {
                return ResourceManager.GetString("Horoscope243", resourceCulture);
            }
        }

        internal static string Horoscope2430 {
            get {
                return ResourceManager.GetString("Horoscope2430", resourceCulture);
            }
        }

        internal static string Horoscope2431 {
            get {
                return ResourceManager.GetString("Horoscope2431", resourceCulture);
            }
        }

        internal static string Horoscope2432 {
            get {
                return ResourceManager.GetString("Horoscope2432", resourceCulture);
            }
        }

        internal static string Horoscope2433 {
            get {
                return ResourceManager.GetString("Horoscope2433", resourceCulture);
            }
        }

        internal static string Horoscope2434 {
            get {
                return ResourceManager.GetString("Horoscope2434", resourceCulture);
            }
        }

        internal static string Horoscope2435 {
            get {
                return ResourceManager.GetString("Horoscope2435", resourceCulture);
            }
        }

        internal static string Horoscope2436 {
            get {
                return ResourceManager.GetString("Horoscope2436", resourceCulture);
            }
        }

        internal static string Horoscope2437 {
            get {
                return ResourceManager.GetString("Horoscope2437", resourceCulture);
            }
        }

        internal static string Horoscope2438 {
            get {
                return ResourceManager.GetString("Horoscope2438", resourceCulture);
            }
        }

        internal static string Horoscope2439 {
            get {
                return ResourceManager.GetString("Horoscope2439", resourceCulture);
            }
        }

        internal static string Horoscope244 {
            get {
                return ResourceManager.GetString("Horoscope244", resourceCulture);
            }
        }

        internal static string Horoscope2440 {
            get {
                return ResourceManager.GetString("Horoscope2440", resourceCulture);
            }
        }

        internal static string Horoscope2441 {
            get {
                return ResourceManager.GetString("Horoscope2441", resourceCulture);
            }
        }

        internal static string Horoscope2442 {
            get {
                return ResourceManager.GetString("Horoscope2442", resourceCulture);
            }
        }

        internal static string Horoscope2443 {
            get {
                return ResourceManager.GetString("Horoscope2443", resourceCulture);
            }
        }

        internal static string Horoscope2444 {
            get {
                return ResourceManager.GetString("Horoscope2444", resourceCulture);
            }
        }

        internal static string Horoscope2445 {
            get {
                return ResourceManager.GetString("Horoscope2445", resourceCulture);
            }
        }

        internal static string Horoscope2446 {
            get {
                return ResourceManager.GetString("Horoscope2446", resourceCulture);
            }
        }

        internal static string Horoscope2447 {
            get {
                return ResourceManager.GetString("Horoscope2447", resourceCulture);
            }
        }

        internal static string Horoscope2448 {
            get {
                return ResourceManager.GetString("Horoscope2448", resourceCulture);
            }
        }

        internal static string Horoscope2449 {
            get {
                return ResourceManager.GetString("Horoscope2449", resourceCulture);
            }
        }

        internal static string Horoscope245 {
            get {
                return ResourceManager.GetString("Horoscope245", resourceCulture);
            }
        }

        internal static string Horoscope2450 {
            get {
                return ResourceManager.GetString("Horoscope2450", resourceCulture);
            }
        }

        internal static string Horoscope2451 {
            get {
                return ResourceManager.GetString("Horoscope2451", resourceCulture);
            }
        }

        internal static string Horoscope2452 {
            get {
                return ResourceManager.GetString("Horoscope2452", resourceCulture);
            }
        }

        internal static string Horoscope2453 {
            get {
                return ResourceManager.GetString("Horoscope2453", resourceCulture);
            }
        }

        internal static string Horoscope2454 {
            get {
                return ResourceManager.GetString("Horoscope2454", resourceCulture);
            }
        }

        internal static string Horoscope2455 {
            get {
                return ResourceManager.GetString("Horoscope2455", resourceCulture);
            }
        }

        internal static string Horoscope2456 {
            get {
                return ResourceManager.GetString("Horoscope2456", resourceCulture);
            }
        }

        internal static string Horoscope2457 {
            get {
                return ResourceManager.GetString("Horoscope2457", resourceCulture);
            }
        }

        internal static string Horoscope2458 {
            get {
                return ResourceManager.GetString("Horoscope2458", resourceCulture);
            }
        }

        internal static string Horoscope2459 {
            get {
                return ResourceManager.GetString("Horoscope2459", resourceCulture);
            }
        }

        internal static string Horoscope246 {
            get {
                return ResourceManager.GetString("Horoscope246", resourceCulture);
            }
        }

        internal static string Horoscope2460 {
            get {
                return ResourceManager.GetString("Horoscope2460", resourceCulture);
            }
        }

        internal static string Horoscope2461 {
            get {
                return ResourceManager.GetString("Horoscope2461", resourceCulture);
            }
        }

        internal static string Horoscope2462 {
            get {
                return ResourceManager.GetString("Horoscope2462", resourceCulture);
            }
        }

        internal static string Horoscope2463 {
            get {
                return ResourceManager.GetString("Horoscope2463", resourceCulture);
            }
        }

        internal static string Horoscope2464 {
            get {
                return ResourceManager.GetString("Horoscope2464", resourceCulture);
            }
        }

        internal static string Horoscope2465 {
            get {
                return ResourceManager.GetString("Horoscope2465", resourceCulture);
            }
        }

        internal static string Horoscope2466 {
            get {
                return ResourceManager.GetString("Horoscope2466", resourceCulture);
            }
        }

        internal static string Horoscope2467 {
            get {
                return ResourceManager.GetString("Horoscope2467", resourceCulture);
            }
        }

        internal static string Horoscope2468 {
            get {
                return ResourceManager.GetString("Horoscope2468", resourceCulture);
            }
        }

        internal static string Horoscope2469 {
            get {
                return ResourceManager.GetString("Horoscope2469", resourceCulture);
            }
        }

        internal static string Horoscope247 {
            get {
                return ResourceManager.GetString("Horoscope247", resourceCulture);
            }
        }

        internal static string Horoscope2470 {
            get {
                return ResourceManager.GetString("Horoscope2470", resourceCulture);
            }
        }

        internal static string Horoscope2471 {
            get {
                return ResourceManager.GetString("Horoscope2471", resourceCulture);
            }
        }

        internal static string Horoscope2472 {
            get {
                return ResourceManager.GetString("Horoscope2472", resourceCulture);
            }
        }

        internal static string Horoscope2473 {
            get {
                return ResourceManager.GetString("Horoscope2473", resourceCulture);
            }
        }

        internal static string Horoscope2474 {
            get {
                return ResourceManager.GetString("Horoscope2474", resourceCulture);
            }
        }

        internal static string Horoscope2475 {
            get {
                return ResourceManager.GetString("Horoscope2475", resourceCulture);
            }
        }

        internal static string Horoscope2476 {
            get {
                return ResourceManager.GetString("Horoscope2476", resourceCulture);
            }
        }

        internal static string Horoscope2477 {
            get {
                return ResourceManager.GetString("Horoscope2477", resourceCulture);
            }
        }

        internal static string Horoscope2478 {
            get {
                return ResourceManager.GetString("Horoscope2478", resourceCulture);
            }
        }

        internal static string Horoscope2479 {
            get {
                return ResourceManager.GetString("Horoscope2479", resourceCulture);
            }
        }

        internal static string Horoscope248 {
            get {
                return ResourceManager.GetString("Horoscope248", resourceCulture);
            }
        }

        internal static string Horoscope2480 {
            get {
                return ResourceManager.GetString("Horoscope2480", resourceCulture);
            }
        }

        internal static string Horoscope2481 {
            get {
                return ResourceManager.GetString("Horoscope2481", resourceCulture);
            }
        }

        internal static string Horoscope2482 {
            get {
                return ResourceManager.GetString("Horoscope2482", resourceCulture);
            }
        }

        internal static string Horoscope2483 {
            get {
                return ResourceManager.GetString("Horoscope2483", resourceCulture);
            }
        }

        internal static string Horoscope2484 {
            get {
                return ResourceManager.GetString("Horoscope2484", resourceCulture);
            }
        }

        internal static string Horoscope2485 {
            get {
                return ResourceManager.GetString("Horoscope2485", resourceCulture);
            }
        }

        internal static string Horoscope2486 {
            get {
                return ResourceManager.GetString("Horoscope2486", resourceCulture);
            }
        }

        internal static string Horoscope2487 {
            get {
                return ResourceManager.GetString("Horoscope2487", resourceCulture);
            }
        }

        internal static string Horoscope2488 {
            get {
                return ResourceManager.GetString("Horoscope2488", resourceCulture);
            }
        }

        internal static string Horoscope2489 {
            get {
                return ResourceManager.GetString("Horoscope2489", resourceCulture);
            }
        }

        internal static string Horoscope249 {
            get {
                return ResourceManager.GetString("Horoscope249", resourceCulture);
            }
        }

        internal static string Horoscope2490 {
            get {
                return ResourceManager.GetString("Horoscope2490", resourceCulture);
            }
        }

        internal static string Horoscope2491 {
            get {
                return ResourceManager.GetString("Horoscope2491", resourceCulture);
            }
        }

        internal static string Horoscope2492 {
            get {
                return ResourceManager.GetString("Horoscope2492", resourceCulture);
            }
        }

        internal static string Horoscope2493 {
            get {
                return ResourceManager.GetString("Horoscope2493", resourceCulture);
            }
        }

        internal static string Horoscope2494 {
            get {
                return ResourceManager.GetString("Horoscope2494", resourceCulture);
            }
        }

        internal static string Horoscope2495 {
            get {
                return ResourceManager.GetString("Horoscope2495", resourceCulture);
            }
        }

        internal static string Horoscope2496 {
            get {
                return ResourceManager.GetString("Horoscope2496", resourceCulture);
            }
        }

        internal static string Horoscope2497 {
            get {
                return ResourceManager.GetString("Horoscope2497", resourceCulture);
            }
        }

        internal static string Horoscope2498 {
            get {
                return ResourceManager.GetString("Horoscope2498", resourceCulture);
            }
        }

        internal static string Horoscope2499 {
            get {
                return ResourceManager.GetString("Horoscope2499", resourceCulture);
            }
        }

        internal static string Horoscope25 {
            get {
                return ResourceManager.GetString("Horoscope25", resourceCulture);
            }
        }

        internal static string Horoscope250 {
            get {
                return ResourceManager.GetString("Horoscope250", resourceCulture);
            }
        }

        internal static string Horoscope2500 {
            get {
                return ResourceManager.GetString("Horoscope2500", resourceCulture);
            }
        }

        internal static string Horoscope2501 {
            get {
                return ResourceManager.GetString("Horoscope2501", resourceCulture);
            }
        }

        internal static string Horoscope2502 {
            get {
                return ResourceManager.GetString("Horoscope2502", resourceCulture);
            }
        }

        internal static string Horoscope2503 {
            get {
                return ResourceManager.GetString("Horoscope2503", resourceCulture);
            }
        }

        internal static string Horoscope2504 {
            get {
                return ResourceManager.GetString("Horoscope2504", resourceCulture);
            }
        }

        internal static string Horoscope2505 {
            get {
                return ResourceManager.GetString("Horoscope2505", resourceCulture);
            }
        }

        internal static string Horoscope2506 {
            get {
                return ResourceManager.GetString("Horoscope2506", resourceCulture);
            }
        }

        internal static string Horoscope2507 {
            get {
                return ResourceManager.GetString("Horoscope2507", resourceCulture);
            }
        }

        internal static string Horoscope2508 {
            get {
                return ResourceManager.GetString("Horoscope2508", resourceCulture);
            }
        }

        internal static string Horoscope2509 {
            get {
                return ResourceManager.GetString("Horoscope2509", resourceCulture);
            }
        }

        internal static string Horoscope251 {
            get {
                return ResourceManager.GetString("Horoscope251", resourceCulture);
            }
        }

        internal static string Horoscope2510 {
            get {
                return ResourceManager.GetString("Horoscope2510", resourceCulture);
            }
        }

        internal static string Horoscope2511 {
            get {
                return ResourceManager.GetString("Horoscope2511", resourceCulture);
            }
        }

        internal static string Horoscope2512 {
            get {
                return ResourceManager.GetString("Horoscope2512", resourceCulture);
            }
        }

        internal static string Horoscope2513 {
            get {
                return ResourceManager.GetString("Horoscope2513", resourceCulture);
            }
        }

        internal static string Horoscope2514 {
            get {
                return ResourceManager.GetString("Horoscope2514", resourceCulture);
            }
        }

        internal static string Horoscope2515 {
            get {
                return ResourceManager.GetString("Horoscope2515", resourceCulture);
            }
        }

        internal static string Horoscope2516 {
            get {
                return ResourceManager.GetString("Horoscope2516", resourceCulture);
            }
        }

        internal static string Horoscope2517 {
            get {
                return ResourceManager.GetString("Horoscope2517", resourceCulture);
            }
        }

        internal static string Horoscope2518 {
            get {
                return ResourceManager.GetString("Horoscope2518", resourceCulture);
            }
        }

        internal static string Horoscope2519 {
            get {
                return ResourceManager.GetString("Horoscope2519", resourceCulture);
            }
        }

        internal static string Horoscope252 {
            get {
                return ResourceManager.GetString("Horoscope252", resourceCulture);
            }
        }

        internal static string Horoscope2520 {
            get {
                return ResourceManager.GetString("Horoscope2520", resourceCulture);
            }
        }

        internal static string Horoscope2521 {
            get {
                return ResourceManager.GetString("Horoscope2521", resourceCulture);
            }
        }

        internal static string Horoscope2522 {
            get {
                return ResourceManager.GetString("Horoscope2522", resourceCulture);
            }
        }

        internal static string Horoscope2523 {
            get {
                return ResourceManager.GetString("Horoscope2523", resourceCulture);
            }
        }

        internal static string Horoscope2524 {
            get {
                return ResourceManager.GetString("Horoscope2524", resourceCulture);
            }
        }

        internal static string Horoscope2525 {
            get {
                return ResourceManager.GetString("Horoscope2525", resourceCulture);
            }
        }

        internal static string Horoscope2526 {
            get {
                return ResourceManager.GetString("Horoscope2526", resourceCulture);
            }
        }

        internal static string Horoscope2527 {
            get {
                return ResourceManager.GetString("Horoscope2527", resourceCulture);
            }
        }

        internal static string Horoscope2528 {
            get {
                return ResourceManager.GetString("Horoscope2528", resourceCulture);
            }
        }

        internal static string Horoscope2529 {
            get {
                return ResourceManager.GetString("Horoscope2529", resourceCulture);
            }
        }

        internal static string Horoscope253 {
            get {
                return ResourceManager.GetString("Horoscope253", resourceCulture);
            }
        }
    }
}
