namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        internal static string Horoscope6264 {
            get {
                return ResourceManager.GetString("Horoscope6264", resourceCulture);
            }
        }
        
        internal static string Horoscope6265 {
            get {
                return ResourceManager.GetString("Horoscope6265", resourceCulture);
            }
        }
        
        internal static string Horoscope6266 {
            get {
                return ResourceManager.GetString("Horoscope6266", resourceCulture);
            }
        }
        
        internal static string Horoscope6267 {
            get {
                return ResourceManager.GetString("Horoscope6267", resourceCulture);
            }
        }
        
        internal static string Horoscope6268 {
            get {
                return ResourceManager.GetString("Horoscope6268", resourceCulture);
            }
        }
        
        internal static string Horoscope6269 {
            get {
                return ResourceManager.GetString("Horoscope6269", resourceCulture);
            }
        }
        
        internal static string Horoscope627 {
            get {
                return ResourceManager.GetString("Horoscope627", resourceCulture);
            }
        }
        
        internal static string Horoscope6270 {
            get {
                return ResourceManager.GetString("Horoscope6270", resourceCulture);
            }
        }
        
        internal static string Horoscope6271 {
            get {
                return ResourceManager.GetString("Horoscope6271", resourceCulture);
            }
        }
        
        internal static string Horoscope6272 {
            get {
                return ResourceManager.GetString("Horoscope6272", resourceCulture);
            }
        }
        
        internal static string Horoscope6273 {
            get {
                return ResourceManager.GetString("Horoscope6273", resourceCulture);
            }
        }
        
        internal static string Horoscope6274 {
            get {
                return ResourceManager.GetString("Horoscope6274", resourceCulture);
            }
        }
        
        internal static string Horoscope6275 {
            get {
                return ResourceManager.GetString("Horoscope6275", resourceCulture);
            }
        }
        
        internal static string Horoscope6276 {
            get {
                return ResourceManager.GetString("Horoscope6276", resourceCulture);
            }
        }
        
        internal static string Horoscope6277 {
            get {
                return ResourceManager.GetString("Horoscope6277", resourceCulture);
            }
        }
        
        internal static string Horoscope6278 {
            get {
                return ResourceManager.GetString("Horoscope6278", resourceCulture);
            }
        }
        
        internal static string Horoscope6279 {
            get {
                return ResourceManager.GetString("Horoscope6279", resourceCulture);
            }
        }
        
        internal static string Horoscope628 {
            get {
                return ResourceManager.GetString("Horoscope628", resourceCulture);
            }
        }
        
        internal static string Horoscope6280 {
            get {
                return ResourceManager.GetString("Horoscope6280", resourceCulture);
            }
        }
        
        internal static string Horoscope6281 {
            get {
                return ResourceManager.GetString("Horoscope6281", resourceCulture);
            }
        }
        
        internal static string Horoscope6282 {
            get {
                return ResourceManager.GetString("Horoscope6282", resourceCulture);
            }
        }
        
        internal static string Horoscope6283 {
            get {
                return ResourceManager.GetString("Horoscope6283", resourceCulture);
            }
        }
        
        internal static string Horoscope6284 {
            get {
                return ResourceManager.GetString("Horoscope6284", resourceCulture);
            }
        }
        
        internal static string Horoscope6285 {
            get {
                return ResourceManager.GetString("Horoscope6285", resourceCulture);
            }
        }
        
        internal static string Horoscope6286 {
            get {
                return ResourceManager.GetString("Horoscope6286", resourceCulture);
            }
        }
        
        internal static string Horoscope6287 {
            get {
                return ResourceManager.GetString("Horoscope6287", resourceCulture);
            }
        }
        
        internal static string Horoscope6288 {
            get {
                return ResourceManager.GetString("Horoscope6288", resourceCulture);
            }
        }
        
        internal static string Horoscope6289 {
            get {
                return ResourceManager.GetString("Horoscope6289", resourceCulture);
            }
        }
        
        internal static string Horoscope629 {
            get {
                return ResourceManager.GetString("Horoscope629", resourceCulture);
            }
        }
        
        internal static string Horoscope6290 {
            get {
                return ResourceManager.GetString("Horoscope6290", resourceCulture);
            }
        }
        
        internal static string Horoscope6291 {
            get {
                return ResourceManager.GetString("Horoscope6291", resourceCulture);
            }
        }
        
        internal static string Horoscope6292 {
            get {
                return ResourceManager.GetString("Horoscope6292", resourceCulture);
            }
        }
        
        internal static string Horoscope6293 {
            get {
                return ResourceManager.GetString("Horoscope6293", resourceCulture);
            }
        }
        
        internal static string Horoscope6294 {
            get {
                return ResourceManager.GetString("Horoscope6294", resourceCulture);
            }
        }
        
        internal static string Horoscope6295 {
            get {
                return ResourceManager.GetString("Horoscope6295", resourceCulture);
            }
        }
        
        internal static string Horoscope6296 {
            get {
                return ResourceManager.GetString("Horoscope6296", resourceCulture);
            }
        }
        
        internal static string Horoscope6297 {
            get {
                return ResourceManager.GetString("Horoscope6297", resourceCulture);
            }
        }
        
        internal static string Horoscope6298 {
            get {
                return ResourceManager.GetString("Horoscope6298", resourceCulture);
            }
        }
        
        internal static string Horoscope6299 {
            get {
                return ResourceManager.GetString("Horoscope6299", resourceCulture);
            }
        }
        
        internal static string Horoscope63 {
            get {
                return ResourceManager.GetString("Horoscope63", resourceCulture);
            }
        }
        
        internal static string Horoscope630 {
            get {
                return ResourceManager.GetString("Horoscope630", resourceCulture);
            }
        }
        
        internal static string Horoscope6300 {
            get {
                return ResourceManager.GetString("Horoscope6300", resourceCulture);
            }
        }
        
        internal static string Horoscope6301 {
            get {
                return ResourceManager.GetString("Horoscope6301", resourceCulture);
            }
        }
        
        internal static string Horoscope6302 {
            get {
                return ResourceManager.GetString("Horoscope6302", resourceCulture);
            }
        }
        
        internal static string Horoscope6303 {
            get {
                return ResourceManager.GetString("Horoscope6303", resourceCulture);
            }
        }
        
        internal static string Horoscope6304 {
            get {
                return ResourceManager.GetString("Horoscope6304", resourceCulture);
            }
        }
        
        internal static string Horoscope6305 {
            get {
                return ResourceManager.GetString("Horoscope6305", resourceCulture);
            }
        }
        
        internal static string Horoscope6306 {
            get {
                return ResourceManager.GetString("Horoscope6306", resourceCulture);
            }
        }
        
        internal static string Horoscope6307 {
            get {
                return ResourceManager.GetString("Horoscope6307", resourceCulture);
            }
        }
        
        internal static string Horoscope6308 {
            get {
                return ResourceManager.GetString("Horoscope6308", resourceCulture);
            }
        }
        
        internal static string Horoscope6309 {
            get {
                return ResourceManager.GetString("Horoscope6309", resourceCulture);
            }
        }
        
        internal static string Horoscope631 {
            get {
                return ResourceManager.GetString("Horoscope631", resourceCulture);
            }
        }
        
        internal static string Horoscope6310 {
            get {
                return ResourceManager.GetString("Horoscope6310", resourceCulture);
            }
        }
        
        internal static string Horoscope6311 {
            get {
                return ResourceManager.GetString("Horoscope6311", resourceCulture);
            }
        }
        
        internal static string Horoscope6312 {
            get {
                return ResourceManager.GetString("Horoscope6312", resourceCulture);
            }
        }
        
        internal static string Horoscope6313 {
            get {
                return ResourceManager.GetString("Horoscope6313", resourceCulture);
            }
        }
        
        internal static string Horoscope6314 {
            get {
                return ResourceManager.GetString("Horoscope6314", resourceCulture);
            }
        }
        
        internal static string Horoscope6315 {
            get {
                return ResourceManager.GetString("Horoscope6315", resourceCulture);
            }
        }
        
        internal static string Horoscope6316 {
            get {
                return ResourceManager.GetString("Horoscope6316", resourceCulture);
            }
        }
        
        internal static string Horoscope6317 {
            get {
                return ResourceManager.GetString("Horoscope6317", resourceCulture);
            }
        }
        
        internal static string Horoscope6318 {
            get {
                return ResourceManager.GetString("Horoscope6318", resourceCulture);
            }
        }
        
        internal static string Horoscope6319 {
            get {
                return ResourceManager.GetString("Horoscope6319", resourceCulture);
            }
        }
        
        internal static string Horoscope632 {
            get {
                return ResourceManager.GetString("Horoscope632", resourceCulture);
            }
        }
        
        internal static string Horoscope6320 {
            get {
                return ResourceManager.GetString("Horoscope6320", resourceCulture);
            }
        }
        
        internal static string Horoscope6321 {
            get {
                return ResourceManager.GetString("Horoscope6321", resourceCulture);
            }
        }
        
        internal static string Horoscope6322 {
            get {
                return ResourceManager.GetString("Horoscope6322", resourceCulture);
            }
        }
        
        internal static string Horoscope6323 {
            get {
                return ResourceManager.GetString("Horoscope6323", resourceCulture);
            }
        }
        
        internal static string Horoscope6324 {
            get {
                return ResourceManager.GetString("Horoscope6324", resourceCulture);
            }
        }
        
        internal static string Horoscope6325 {
            get {
                return ResourceManager.GetString("Horoscope6325", resourceCulture);
            }
        }
        
        internal static string Horoscope6326 {
            get {
                return ResourceManager.GetString("Horoscope6326", resourceCulture);
            }
        }
        
        internal static string Horoscope6327 {
            get {
                return ResourceManager.GetString("Horoscope6327", resourceCulture);
            }
        }
        
        internal static string Horoscope6328 {
            get {
                return ResourceManager.GetString("Horoscope6328", resourceCulture);
            }
        }
        
        internal static string Horoscope6329 {
            get {
                return ResourceManager.GetString("Horoscope6329", resourceCulture);
            }
        }
        
        internal static string Horoscope633 {
            get {
                return ResourceManager.GetString("Horoscope633", resourceCulture);
            }
        }
        
        internal static string Horoscope6330 {
            get {
                return ResourceManager.GetString("Horoscope6330", resourceCulture);
            }
        }
        
        internal static string Horoscope6331 {
            get {
                return ResourceManager.GetString("Horoscope6331", resourceCulture);
            }
        }
        
        internal static string Horoscope6332 {
            get {
                return ResourceManager.GetString("Horoscope6332", resourceCulture);
            }
        }
        
        internal static string Horoscope6333 {
            get {
                return ResourceManager.GetString("Horoscope6333", resourceCulture);
            }
        }
        
        internal static string Horoscope6334 {
            get {
                return ResourceManager.GetString("Horoscope6334", resourceCulture);
            }
        }
        
        internal static string Horoscope6335 {
            get {
                return ResourceManager.GetString("Horoscope6335", resourceCulture);
            }
        }
        
        internal static string Horoscope6336 {
            get {
                return ResourceManager.GetString("Horoscope6336", resourceCulture);
            }
        }
        
        internal static string Horoscope6337 {
            get {
                return ResourceManager.GetString("Horoscope6337", resourceCulture);
            }
        }
        
        internal static string Horoscope6338 {
            get {
                return ResourceManager.GetString("Horoscope6338", resourceCulture);
            }
        }
        
        internal static string Horoscope6339 {
            get {
                return ResourceManager.GetString("Horoscope6339", resourceCulture);
            }
        }
        
        internal static string Horoscope634 {
            get {
                return ResourceManager.GetString("Horoscope634", resourceCulture);
            }
        }
        
        internal static string Horoscope6340 {
            get {
                return ResourceManager.GetString("Horoscope6340", resourceCulture);
            }
        }
        
        internal static string Horoscope6341 {
            get {
                return ResourceManager.GetString("Horoscope6341", resourceCulture);
            }
        }
        
        internal static string Horoscope6342 {
            get {
                return ResourceManager.GetString("Horoscope6342", resourceCulture);
            }
        }
        
        internal static string Horoscope6343 {
            get {
                return ResourceManager.GetString("Horoscope6343", resourceCulture);
            }
        }
        
        internal static string Horoscope6344 {
            get {
                return ResourceManager.GetString("Horoscope6344", resourceCulture);
            }
        }
        
        internal static string Horoscope6345 {
            get {
                return ResourceManager.GetString("Horoscope6345", resourceCulture);
            }
        }
        
        internal static string Horoscope6346 {
            get {
                return ResourceManager.GetString("Horoscope6346", resourceCulture);
            }
        }
        
        internal static string Horoscope6347 {
            get {
                return ResourceManager.GetString("Horoscope6347", resourceCulture);
            }
        }
        
        internal static string Horoscope6348 {
            get {
                return ResourceManager.GetString("Horoscope6348", resourceCulture);
            }
        }
        
        internal static string Horoscope6349 {
            get {
                return ResourceManager.GetString("Horoscope6349", resourceCulture);
            }
        }
        
        internal static string Horoscope635 {
            get {
                return ResourceManager.GetString("Horoscope635", resourceCulture);
            }
        }
        
        internal static string Horoscope6350 {
            get {
                return ResourceManager.GetString("Horoscope6350", resourceCulture);
            }
        }
        
        internal static string Horoscope6351 {
            get {
                return ResourceManager.GetString("Horoscope6351", resourceCulture);
            }
        }
        
        internal static string Horoscope6352 {
            get {
                return ResourceManager.GetString("Horoscope6352", resourceCulture);
            }
        }
        
        internal static string Horoscope6353 {
            get {
                return ResourceManager.GetString("Horoscope6353", resourceCulture);
            }
        }
        
        internal static string Horoscope6354 {
            get {
                return ResourceManager.GetString("Horoscope6354", resourceCulture);
            }
        }
        
        internal static string Horoscope6355 {
            get {
                return ResourceManager.GetString("Horoscope6355", resourceCulture);
            }
        }
        
        internal static string Horoscope6356 {
            get {
                return ResourceManager.GetString("Horoscope6356", resourceCulture);
            }
        }
        
        internal static string Horoscope6357 {
            get {
                return ResourceManager.GetString("Horoscope6357", resourceCulture);
            }
        }
        
        internal static string Horoscope6358 {
            get {
                return ResourceManager.GetString("Horoscope6358", resourceCulture);
            }
        }
        
        internal static string Horoscope6359 {
            get {
                return ResourceManager.GetString("Horoscope6359", resourceCulture);
            }
        }
        
        internal static string Horoscope636 {
            get {
                return ResourceManager.GetString("Horoscope636", resourceCulture);
            }
        }
        
        internal static string Horoscope6360 {
            get {
                return ResourceManager.GetString("Horoscope6360", resourceCulture);
            }
        }
        
        internal static string Horoscope6361 {
            get {
                return ResourceManager.GetString("Horoscope6361", resourceCulture);
            }
        }
        
        internal static string Horoscope6362 {
            get {
                return ResourceManager.GetString("Horoscope6362", resourceCulture);
            }
        }
        
        internal static string Horoscope6363 {
            get {
                return ResourceManager.GetString("Horoscope6363", resourceCulture);
            }
        }
        
        internal static string Horoscope6364 {
            get {
                return ResourceManager.GetString("Horoscope6364", resourceCulture);
            }
        }
        
        internal static string Horoscope6365 {
            get {
                return ResourceManager.GetString("Horoscope6365", resourceCulture);
            }
        }
        
        internal static string Horoscope6366 {
            get {
                return ResourceManager.GetString("Horoscope6366", resourceCulture);
            }
        }
        
        internal static string Horoscope6367 {
            get {
                return ResourceManager.GetString("Horoscope6367", resourceCulture);
            }
        }
        
        internal static string Horoscope6368 {
            get {
                return ResourceManager.GetString("Horoscope6368", resourceCulture);
            }
        }
        
        internal static string Horoscope6369 {
            get {
                return ResourceManager.GetString("Horoscope6369", resourceCulture);
            }
        }
        
        internal static string Horoscope637 {
            get {
                return ResourceManager.GetString("Horoscope637", resourceCulture);
            }
        }
        
        internal static string Horoscope6370 {
            get {
                return ResourceManager.GetString("Horoscope6370", resourceCulture);
            }
        }
        
        internal static string Horoscope6371 {
            get {
                return ResourceManager.GetString("Horoscope6371", resourceCulture);
            }
        }
        
        internal static string Horoscope6372 {
            get {
                return ResourceManager.GetString("Horoscope6372", resourceCulture);
            }
        }
        
        internal static string Horoscope6373 {
            get {
                return ResourceManager.GetString("Horoscope6373", resourceCulture);
            }
        }
        
        internal static string Horoscope6374 {
            get {
                return ResourceManager.GetString("Horoscope6374", resourceCulture);
            }
        }
        
        internal static string Horoscope6375 {
            get {
                return ResourceManager.GetString("Horoscope6375", resourceCulture);
            }
        }
        
        internal static string Horoscope6376 {
            get {
                return ResourceManager.GetString("Horoscope6376", resourceCulture);
            }
        }
        
        internal static string Horoscope6377 {
            get {
                return ResourceManager.GetString("Horoscope6377", resourceCulture);
            }
        }
        
        internal static string Horoscope6378 {
            get {
                return ResourceManager.GetString("Horoscope6378", resourceCulture);
            }
        }
        
        internal static string Horoscope6379 {
            get {
                return ResourceManager.GetString("Horoscope6379", resourceCulture);
            }
        }
        
        internal static string Horoscope638 {
            get {
                return ResourceManager.GetString("Horoscope638", resourceCulture);
            }
        }
        
        internal static string Horoscope6380 {
            get {
                return ResourceManager.GetString("Horoscope6380", resourceCulture);
            }
        }
        
        internal static string Horoscope6381 {
            get {
                return ResourceManager.GetString("Horoscope6381", resourceCulture);
            }
        }
        
        internal static string Horoscope6382 {
            get {
                return ResourceManager.GetString("Horoscope6382", resourceCulture);
            }
        }
        
        internal static string Horoscope6383 {
            get {
                return ResourceManager.GetString("Horoscope6383", resourceCulture);
            }
        }
        
        internal static string Horoscope6384 {
            get {
                return ResourceManager.GetString("Horoscope6384", resourceCulture);
            }
        }
        
        internal static string Horoscope6385 {
            get {
                return ResourceManager.GetString("Horoscope6385", resourceCulture);
            }
        }
        
        internal static string Horoscope6386 {
            get {
                return ResourceManager.GetString("Horoscope6386", resourceCulture);
            }
        }
        
        internal static string Horoscope6387 {
            get {
                return ResourceManager.GetString("Horoscope6387", resourceCulture);
            }
        }
        
        internal static string Horoscope6388 {
            get {
                return ResourceManager.GetString("Horoscope6388", resourceCulture);
            }
        }
        
        internal static string Horoscope6389 {
            get {
                return ResourceManager.GetString("Horoscope6389", resourceCulture);
            }
        }
        
        internal static string Horoscope639 {
            get {
                return ResourceManager.GetString("Horoscope639", resourceCulture);
            }
        }
        
        internal static string Horoscope6390 {
            get {
                return ResourceManager.GetString("Horoscope6390", resourceCulture);
            }
        }
        
        internal static string Horoscope6391 {
            get {
                return ResourceManager.GetString("Horoscope6391", resourceCulture);
            }
        }
        
        internal static string Horoscope6392 {
            get {
                return ResourceManager.GetString("Horoscope6392", resourceCulture);
            }
        }
        
        internal static string Horoscope6393 {
            get {
                return ResourceManager.GetString("Horoscope6393", resourceCulture);
            }
        }
        
        internal static string Horoscope6394 {
            get {
                return ResourceManager.GetString("Horoscope6394", resourceCulture);
            }
        }
        
        internal static string Horoscope6395 {
            get {
                return ResourceManager.GetString("Horoscope6395", resourceCulture);
            }
        }
        
        internal static string Horoscope6396 {
            get {
                return ResourceManager.GetString("Horoscope6396", resourceCulture);
            }
        }
        
        internal static string Horoscope6397 {
            get {
                return ResourceManager.GetString("Horoscope6397", resourceCulture);
            }
        }
        
        internal static string Horoscope6398 {
            get {
                return ResourceManager.GetString("Horoscope6398", resourceCulture);
            }
        }
        
        internal static string Horoscope6399 {
            get {
                return ResourceManager.GetString("Horoscope6399", resourceCulture);
            }
        }
        
        internal static string Horoscope64 {
            get {
                return ResourceManager.GetString("Horoscope64", resourceCulture);
            }
        }
        
        internal static string Horoscope640 {
            get {
                return ResourceManager.GetString("Horoscope640", resourceCulture);
            }
        }
        
        internal static string Horoscope6400 {
            get {
                return ResourceManager.GetString("Horoscope6400", resourceCulture);
            }
        }
        
        internal static string Horoscope6401 {
            get {
                return ResourceManager.GetString("Horoscope6401", resourceCulture);
            }
        }
        
        internal static string Horoscope6402 {
            get {
                return ResourceManager.GetString("Horoscope6402", resourceCulture);
            }
        }
        
        internal static string Horoscope6403 {
            get {
                return ResourceManager.GetString("Horoscope6403", resourceCulture);
            }
        }
        
        internal static string Horoscope6404 {
            get {
                return ResourceManager.GetString("Horoscope6404", resourceCulture);
            }
        }
        
        internal static string Horoscope6405 {
            get {
                return ResourceManager.GetString("Horoscope6405", resourceCulture);
            }
        }
        
        internal static string Horoscope6406 {
            get {
                return ResourceManager.GetString("Horoscope6406", resourceCulture);
            }
        }
        
        internal static string Horoscope6407 {
            get {
                return ResourceManager.GetString("Horoscope6407", resourceCulture);
            }
        }
        
        internal static string Horoscope6408 {
            get {
                return ResourceManager.GetString("Horoscope6408", resourceCulture);
            }
        }
        
        internal static string Horoscope6409 {
            get {
                return ResourceManager.GetString("Horoscope6409", resourceCulture);
            }
        }
        
        internal static string Horoscope641 {
            get {
                return ResourceManager.GetString("Horoscope641", resourceCulture);
            }
        }
        
        internal static string Horoscope6410 {
            get {
                return ResourceManager.GetString("Horoscope6410", resourceCulture);
            }
        }
        
        internal static string Horoscope6411 {
            get {
                return ResourceManager.GetString("Horoscope6411", resourceCulture);
            }
        }
        
        internal static string Horoscope6412 {
            get {
                return ResourceManager.GetString("Horoscope6412", resourceCulture);
            }
        }
        
        internal static string Horoscope6413 {
            get {
                return ResourceManager.GetString("Horoscope6413", resourceCulture);
            }
        }
        
        internal static string Horoscope6414 {
            get {
                return ResourceManager.GetString("Horoscope6414", resourceCulture);
            }
        }
        
        internal static string Horoscope6415 {
            get {
                return ResourceManager.GetString("Horoscope6415", resourceCulture);
            }
        }
        
        internal static string Horoscope6416 {
            get {
                return ResourceManager.GetString("Horoscope6416", resourceCulture);
            }
        }
        
        internal static string Horoscope6417 {
            get {
                return ResourceManager.GetString("Horoscope6417", resourceCulture);
            }
        }
        
        internal static string Horoscope6418 {
            get {
                return ResourceManager.GetString("Horoscope6418", resourceCulture);
            }
        }
        
        internal static string Horoscope6419 {
            get {
                return ResourceManager.GetString("Horoscope6419", resourceCulture);
            }
        }
        
        internal static string Horoscope642 {
            get {
                return ResourceManager.GetString("Horoscope642", resourceCulture);
            }
        }
        
        internal static string Horoscope6420 {
            get {
                return ResourceManager.GetString("Horoscope6420", resourceCulture);
            }
        }
        
        internal static string Horoscope6421 {
            get {
                return ResourceManager.GetString("Horoscope6421", resourceCulture);
            }
        }
        
        internal static string Horoscope6422 {
            get {
                return ResourceManager.GetString("Horoscope6422", resourceCulture);
            }
        }
        
        internal static string Horoscope6423 {
            get {
                return ResourceManager.GetString("Horoscope6423", resourceCulture);
            }
        }
        
        internal static string Horoscope6424 {
            get {
                return ResourceManager.GetString("Horoscope6424", resourceCulture);
            }
        }
        
        internal static string Horoscope6425 {
            get {
                return ResourceManager.GetString("Horoscope6425", resourceCulture);
            }
        }
        
        internal static string Horoscope6426 {
            get {
                return ResourceManager.GetString("Horoscope6426", resourceCulture);
            }
        }
        
        internal static string Horoscope6427 {
            get {
                return ResourceManager.GetString("Horoscope6427", resourceCulture);
            }
        }
        
        internal static string Horoscope6428 {
            get {
                return ResourceManager.GetString("Horoscope6428", resourceCulture);
            }
        }
        
        internal static string Horoscope6429 {
            get {
                return ResourceManager.GetString("Horoscope6429", resourceCulture);
            }
        }
        
        internal static string Horoscope643 {
            get {
                return ResourceManager.GetString("Horoscope643", resourceCulture);
            }
        }
        
        internal static string Horoscope6430 {
            get {
                return ResourceManager.GetString("Horoscope6430", resourceCulture);
            }
        }
        
        internal static string Horoscope6431 {
            get {
                return ResourceManager.GetString("Horoscope6431", resourceCulture);
            }
        }
        
        internal static string Horoscope6432 {
            get {
                return ResourceManager.GetString("Horoscope6432", resourceCulture);
            }
        }
        
        internal static string Horoscope6433 {
            get {
                return ResourceManager.GetString("Horoscope6433", resourceCulture);
            }
        }
        
        internal static string Horoscope6434 {
            get {
                return ResourceManager.GetString("Horoscope6434", resourceCulture);
            }
        }
        
        internal static string Horoscope6435 {
            get {
                return ResourceManager.GetString("Horoscope6435", resourceCulture);
            }
        }
        
        internal static string Horoscope6436 {
            get {
                return ResourceManager.GetString("Horoscope6436", resourceCulture);
            }
        }
        
        internal static string Horoscope6437 {
            get {
                return ResourceManager.GetString("Horoscope6437", resourceCulture);
            }
        }
        
        internal static string Horoscope6438 {
            get {
                return ResourceManager.GetString("Horoscope6438", resourceCulture);
            }
        }
        
        internal static string Horoscope6439 {
            get {
                return ResourceManager.GetString("Horoscope6439", resourceCulture);
            }
        }
        
        internal static string Horoscope644 {
            get {
                return ResourceManager.GetString("Horoscope644", resourceCulture);
            }
        }
        
        internal static string Horoscope6440 {
            get {
                return ResourceManager.GetString("Horoscope6440", resourceCulture);
            }
        }
        
        internal static string Horoscope6441 {
            get {
                return ResourceManager.GetString("Horoscope6441", resourceCulture);
            }
        }
        
        internal static string Horoscope6442 {
            get {
                return ResourceManager.GetString("Horoscope6442", resourceCulture);
            }
        }
        
        internal static string Horoscope6443 {
            get {
                return ResourceManager.GetString("Horoscope6443", resourceCulture);
            }
        }
        
        internal static string Horoscope6444 {
            get {
                return ResourceManager.GetString("Horoscope6444", resourceCulture);
            }
        }
        
        internal static string Horoscope6445 {
            get {
                return ResourceManager.GetString("Horoscope6445", resourceCulture);
            }
        }
        
        internal static string Horoscope6446 {
            get {
                return ResourceManager.GetString("Horoscope6446", resourceCulture);
            }
        }
        
        internal static string Horoscope6447 {
            get {
                return ResourceManager.GetString("Horoscope6447", resourceCulture);
            }
        }
        
        internal static string Horoscope6448 {
            get {
                return ResourceManager.GetString("Horoscope6448", resourceCulture);
            }
        }
        
        internal static string Horoscope6449 {
            get {
                return ResourceManager.GetString("Horoscope6449", resourceCulture);
            }
        }
        
        internal static string Horoscope645 {
            get {
                return ResourceManager.GetString("Horoscope645", resourceCulture);
            }
        }
        
        internal static string Horoscope6450 {
            get {
                return ResourceManager.GetString("Horoscope6450", resourceCulture);
            }
        }
        
        internal static string Horoscope6451 {
            get {
                return ResourceManager.GetString("Horoscope6451", resourceCulture);
            }
        }
        
        internal static string Horoscope6452 {
            get {
                return ResourceManager.GetString("Horoscope6452", resourceCulture);
            }
        }
        
        internal static string Horoscope6453 {
            get {
                return ResourceManager.GetString("Horoscope6453", resourceCulture);
            }
        }
        
        internal static string Horoscope6454 {
            get {
                return ResourceManager.GetString("Horoscope6454", resourceCulture);
            }
        }
        
        internal static string Horoscope6455 {
            get {
                return ResourceManager.GetString("Horoscope6455", resourceCulture);
            }
        }
        
        internal static string Horoscope6456 {
            get {
                return ResourceManager.GetString("Horoscope6456", resourceCulture);
            }
        }
        
        internal static string Horoscope6457 {
            get {
                return ResourceManager.GetString("Horoscope6457", resourceCulture);
            }
        }
        
        internal static string Horoscope6458 {
            get {
                return ResourceManager.GetString("Horoscope6458", resourceCulture);
            }
        }
        
        internal static string Horoscope6459 {
            get {
                return ResourceManager.GetString("Horoscope6459", resourceCulture);
            }
        }
        
        internal static string Horoscope646 {
            get {
                return ResourceManager.GetString("Horoscope646", resourceCulture);
            }
        }
        
        internal static string Horoscope6460 {
            get {
                return ResourceManager.GetString("Horoscope6460", resourceCulture);
            }
        }
        
        internal static string Horoscope6461 {
            get {
                return ResourceManager.GetString("Horoscope6461", resourceCulture);
            }
        }
        
        internal static string Horoscope6462 {
            get {
                return ResourceManager.GetString("Horoscope6462", resourceCulture);
            }
        }
        
        internal static string Horoscope6463 {
            get {
                return ResourceManager.GetString("Horoscope6463", resourceCulture);
            }
        }
        
        internal static string Horoscope6464 {
            get {
                return ResourceManager.GetString("Horoscope6464", resourceCulture);
            }
        }
        
        internal static string Horoscope6465 {
            get {
                return ResourceManager.GetString("Horoscope6465", resourceCulture);
            }
        }
        
        internal static string Horoscope6466 {
            get {
                return ResourceManager.GetString("Horoscope6466", resourceCulture);
            }
        }
        
        internal static string Horoscope6467 {
            get {
                return ResourceManager.GetString("Horoscope6467", resourceCulture);
            }
        }
        
        internal static string Horoscope6468 {
            get {
                return ResourceManager.GetString("Horoscope6468", resourceCulture);
            }
        }
        
        internal static string Horoscope6469 {
            get {
                return ResourceManager.GetString("Horoscope6469", resourceCulture);
            }
        }
        
        internal static string Horoscope647 {
            get {
                return ResourceManager.GetString("Horoscope647", resourceCulture);
            }
        }
        
        internal static string Horoscope6470 {
            get {
                return ResourceManager.GetString("Horoscope6470", resourceCulture);
            }
        }
        
        internal static string Horoscope6471 {
            get {
                return ResourceManager.GetString("Horoscope6471", resourceCulture);
            }
        }
        
        internal static string Horoscope6472 {
            get {
                return ResourceManager.GetString("Horoscope6472", resourceCulture);
            }
        }
        
        internal static string Horoscope6473 {
            get {
                return ResourceManager.GetString("Horoscope6473", resourceCulture);
            }
        }
        
        internal static string Horoscope6474 {
            get {
                return ResourceManager.GetString("Horoscope6474", resourceCulture);
            }
        }
        
        internal static string Horoscope6475 {
            get {
                return ResourceManager.GetString("Horoscope6475", resourceCulture);
            }
        }
        
        internal static string Horoscope6476 {
            get {
                return ResourceManager.GetString("Horoscope6476", resourceCulture);
            }
        }
        
        internal static string Horoscope6477 {
            get {
                return ResourceManager.GetString("Horoscope6477", resourceCulture);
            }
        }
        
        internal static string Horoscope6478 {
            get {
                return ResourceManager.GetString("Horoscope6478", resourceCulture);
            }
        }
        
        internal static string Horoscope6479 {
            get {
                return ResourceManager.GetString("Horoscope6479", resourceCulture);
            }
        }
        
        internal static string Horoscope648 {
            get {
                return ResourceManager.GetString("Horoscope648", resourceCulture);
            }
        }
        
        internal static string Horoscope6480 {
            get {
                return ResourceManager.GetString("Horoscope6480", resourceCulture);
            }
        }
        
        internal static string Horoscope6481 {
            get {
                return ResourceManager.GetString("Horoscope6481", resourceCulture);
            }
        }
        
        internal static string Horoscope6482 {
            get {
                return ResourceManager.GetString("Horoscope6482", resourceCulture);
            }
        }
        
        internal static string Horoscope6483 {
            get {
                return ResourceManager.GetString("Horoscope6483", resourceCulture);
            }
        }
    }
}
